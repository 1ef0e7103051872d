/*
 * Panel whose buttons load the character-change or stat-reset panels through PanelController; its
 * back button or Escape hides it with a click sound.
 */
using UnityEngine;
using Soomla;

public class UnlimitedRevivalPanel : MonoBehaviour {
	
	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackButtonClick();
		}
	}
	
	public void OnCharacterChangeButtonClick() {
		PanelController.Instance.LoadScene("UIResetCharacterPanel");
	}

	public void OnCharacterStatResetButtonClick() {
		PanelController.Instance.LoadScene("UIResetStatPanel");
	}

	public void OnBackButtonClick() {//뒤로가기
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		this.gameObject.SetActive(false);
	}
}
