using UnityEngine;

public class WorldMapReaction : Reaction
{
	protected override void ImmediateReaction(GameObject targetObject)
    {
        int num = DataManager.Instance.GetScenePlanetId();

        if (num == 0)
        {
            GameManager.Instance.OpenWorldMapPanel();
        }
        else if (num == 1)
        {
            GameManager.Instance.OpenMarsMapPanel();
        }
    }
}
