/*
 * Plays light and flip animations on a tile. When clicked, it asks the scene's GameRemember, or
 * else a GameWater, whether its idx is correct, and lights green or red.
 */
using UnityEngine;

public enum BLOCK {ACTIVE, NEUTRAL, WRONG}

public class Block : MonoBehaviour {

	public int idx;

	private GameRemember gm;
	private Animator anim;

	private void Start() {
		anim = GetComponent<Animator>();
		gm = FindObjectOfType<GameRemember>();
	}

	public void LightOn() {
		anim.SetTrigger("Light On");
	}
	public void LightRedOn() {
		anim.SetTrigger("Light Red On");
	}

	public void BlockClicked() {
		if(gm ? gm.CheckPattern(idx) : FindObjectOfType<GameWater>().CheckPattern(idx)) {
			anim.SetTrigger("Light Green On");
		} else {
			LightRedOn();
		}
	}

	public void BlockFlip() {
		anim.SetTrigger("Flip");
	}
}
