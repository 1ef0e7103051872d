/*
 * Start calls Init once on each reaction, and React passes the caller to every reaction in array
 * order.
 */
using UnityEngine;

public class ReactionCollection : MonoBehaviour {
	public Reaction[] reactions = new Reaction[0];

	void Start () {
		for(int i = 0; i < reactions.Length; i++){
			reactions[i].Init();
		}
	}

	public void React(MonoBehaviour monoBehaviour){	
		for(int i = 0; i < reactions.Length; i++){
			reactions[i].React(monoBehaviour);
		}
	}
}
