/*
 * Forwards mining and attack callbacks received on this object to the player held by
 * GameManager.Instance.
 */
using UnityEngine;

public class PlayerEventReceiver : MonoBehaviour {
	public void OnMining() {
		GameManager.Instance.player.OnMiningEventReceiver ();
	}
	public void OnAttack(){
		GameManager.Instance.player.OnAttackEventReceiver ();
	}
}
