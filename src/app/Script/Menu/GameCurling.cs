/*
 * Shows and closes the curling minigame scene. Opening hides the banner ad and sets
 * GameManager.isUIOpen; closing restores both and unloads the GameCurling scene.
 */
using System.Text;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameCurling : MonoBehaviour {
  private StringBuilder stringBuilder = new StringBuilder();

  void Start() {
    ShowGameGame();
  }

  public void ShowGameGame() {
    if (HudManager.Instance.IsAdsOn ()) {
      AdmobManager.instance.HideBannerView();
    }

    GameManager.isUIOpen = true;
  }

  public void CloseGameButtonClick() {
    GameManager.isUIOpen = false;
    if (HudManager.Instance.IsAdsOn ()) {
      AdmobManager.instance.ShowBannerView ();
    }

    SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
    SceneManager.UnloadSceneAsync( "GameCurling" );
  }
  
public void OnStartGameButtonClick()
{
     // Stores the current time as DateTime ticks under the GameCurling key and saves immediately.
     PlayerPrefs.SetString("GameCurling", DateTime.Now.Ticks.ToString());
     PlayerPrefs.Save();
}
}
