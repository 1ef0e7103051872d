/*
 * Reaction that plays a message sound, then asks the scene's BuildingPanel to show the named
 * builder together with a locked object.
 */
using UnityEngine;

public class BuildingReaction : Reaction 
{
	public string builder;
    public GameObject locked;

    protected override void ImmediateReaction(GameObject targetObject) 
	{
        SoundManager.Instance.EfxEnviroment(EnviromentClip.MESSAGE_POP);
        FindObjectOfType<BuildingPanel>().ShowBuilder(builder, locked);
	}
}
