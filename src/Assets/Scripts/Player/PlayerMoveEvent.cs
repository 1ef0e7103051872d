/*
 * On each click, finds the scene's Player and passes it the click data as a ground click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerMoveEvent : EventTrigger {
	public override void OnPointerClick (PointerEventData data)
	{
		Player player = GameObject.FindObjectOfType<Player> ();
		player.OnGroundClick (data);
	}
}
