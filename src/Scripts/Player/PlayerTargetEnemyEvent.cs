/*
 * On each click, finds the scene's Player and passes this object to it as the clicked enemy
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerTargetEnemyEvent : EventTrigger {
	public override void OnPointerClick(PointerEventData data)
	{
		Player player = GameObject.FindObjectOfType<Player> ();
		player.OnTargetEnemyClick (this.gameObject);
	}
}
