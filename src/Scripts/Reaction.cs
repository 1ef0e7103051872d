/*
 * Base for ScriptableObject reactions: Init runs the subclass's SpecificInit hook, and React
 * passes the calling behaviour's GameObject to ImmediateReaction.
 */
using UnityEngine;

public abstract class Reaction : ScriptableObject
{
    protected virtual void SpecificInit()
    {
    }

    public void Init()
    {
        SpecificInit();
    }

    public void React(MonoBehaviour monoBehaviour)
    {
        ImmediateReaction(monoBehaviour.gameObject);
    }

    protected abstract void ImmediateReaction(GameObject targetObject);
}
