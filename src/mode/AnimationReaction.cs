/*
 * Reaction that fires a named trigger on the scene Player's animator.
 */
using UnityEngine;

public class AnimationReaction : Reaction 
{
	public string animation;

	protected override void ImmediateReaction(GameObject targetObject)
	{
		FindObjectOfType<Player>().animator.SetTrigger(animation);
	}
}
