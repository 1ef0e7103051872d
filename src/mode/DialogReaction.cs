/*
 * Reaction that plays a message sound and shows the dialog for its event type.
 */
using UnityEngine;

public class DialogReaction : Reaction 
{
	public DialogEventType eventType;
	
	protected override void ImmediateReaction(GameObject targetObject) 
	{
        SoundManager.Instance.EfxEnviroment(EnviromentClip.MESSAGE_POP);
        DialogPanel.Instance.ShowDialog(eventType);

        // Opening a random box also hides the target object and turns off the chest HUD, so the
        // box disappears from both the scene and the HUD.
        if(eventType == DialogEventType.OPEN_RANDOM_BOX)
        {
            targetObject.SetActive(false);
            HudManager.Instance.TurnOffChestHud();
        }
        
    }
}
