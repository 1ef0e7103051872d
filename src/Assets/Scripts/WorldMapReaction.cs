/*
 * Reaction that opens a map panel chosen by the current scene's planet id: 0 opens the world map,
 * 1 the Mars map, and any other id opens nothing.
 */
using UnityEngine;

public class WorldMapReaction : Reaction
{
	protected override void ImmediateReaction(GameObject targetObject)
    {
        int planetId = DataManager.Instance.GetScenePlanetId();

        if (planetId == 0)
        {
            GameManager.Instance.OpenWorldMapPanel();
        }
        else if (planetId == 1)
        {
            GameManager.Instance.OpenMarsMapPanel();
        }
    }
}
