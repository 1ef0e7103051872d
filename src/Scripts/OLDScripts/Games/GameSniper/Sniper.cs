/*
 * Plays the sniper's gun-combat animation at start and its death animation on request.
 */
using UnityEngine;

public class Sniper : MonoBehaviour
{ 
	public Animator animator;

	void Start () {
		animator.SetTrigger("ActionGunCombat");
		animator.SetFloat("Velocity", 1f);
	}

	public void Death(){
		animator.SetTrigger("Death");	
	}
}
