/*
 * Passes each pointer click on this object to the scene's PiratePlayer as a ground click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PiratePlayerMoveEvent : EventTrigger
{
    public override void OnPointerClick(PointerEventData data)
    {
        FindObjectOfType<PiratePlayer>().OnGroundClick(data);
    }
}
