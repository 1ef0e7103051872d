/*
 * Reaction that loads a target scene via the SceneController cached at Init, or asks first while a
 * MineRespawner exists.
 */
using UnityEngine;

public class SceneReaction : Reaction 
{
	public Gate sceneName;
	public Gate startingPosition;

	private SceneController sceneController;

	protected override void SpecificInit()
	{
		sceneController = FindObjectOfType<SceneController>();
	}

	protected override void ImmediateReaction(GameObject targetObject)
	{
		// Skips everything when Init found no controller or DataManager rejects the scene.
		if (sceneController && DataManager.Instance.IsAcceptScene(sceneName))
        {
            if(FindObjectOfType<MineRespawner>() != null)
            {
                DialogPanel.Instance.ShowDialogExitMine(sceneName, startingPosition);
            }
            else
            {
                DataManager.Instance.playerData.startSceneName = sceneName;
                DataManager.Instance.playerData.startScenePosition = startingPosition;

                sceneController.LoadScene(this);

                // Range(0, 3) yields 0, 1 or 2, so an ad shows about one time in three.
                if (UnityEngine.Random.Range(0, 3) == 1)
                {
                    AdmobManager.instance.ShowFullAds(false);
                }
            }
		}        
    }
}
