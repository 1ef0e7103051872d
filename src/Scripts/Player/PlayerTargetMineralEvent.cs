/*
 * On each click, finds the scene's Player and passes this object to it as the clicked mineral
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerTargetMineralEvent : EventTrigger {
	public override void OnPointerClick(PointerEventData data)
	{
		Player player = GameObject.FindObjectOfType<Player> ();
		player.OnTargetMineralClick (this.gameObject);
	}
}
