/*
 * Pairs an interaction point with a reaction collection; Interact hands this component to those
 * reactions.
 */
using UnityEngine;

public class Interactable : MonoBehaviour {

    public Transform interactionLocation;
    public ReactionCollection reactions;

    public void Interact()
    {
        reactions.React(this);
    }
}
