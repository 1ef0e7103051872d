/*
 * On each click, finds the scene's Player and passes this object to its interactable-click
 * handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerReactionEvent : EventTrigger {
	public override void OnPointerClick (PointerEventData data)
	{
		Player player = GameObject.FindObjectOfType<Player> ();
		player.OnInteractableClick (this.gameObject);
	}
}
