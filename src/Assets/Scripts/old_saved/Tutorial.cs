/*
 * Walks the player through seven intro texts and blocks other controls while the panel is up. It
 * also watches four scenarios each frame. A scenario finishes when its condition holds: the
 * WoodPickax tool, no minerals left, the WoodStick weapon, or no enemies left. Finishing shows its
 * link, hides its gate and deactivates the scenario, so each check succeeds once.
 */
using UnityEngine;
using Soomla;

public class Tutorial : MonoBehaviour {
	public GameObject scenario1;
	public GameObject scenario2;
	public GameObject scenario3;
	public GameObject scenario4;
	public GameObject gate1;
	public GameObject gate2;
	public GameObject gate3;
	public GameObject gate4;
	public GameObject link1;
	public GameObject link2;
	public GameObject link3;
	public GameObject link4;
	public Transform mineralHolder;
	public Transform enemyHolder;

	public GameObject introPanel;
	public UnityEngine.UI.Text introText;
	int stepIdx;

	// Use this for initialization
	void Start () {
		GameManager.isUIOpen = true;//tutorial UI가 나오는 동안 조작 불가능 하도록...
		stepIdx = 0;
		introPanel.SetActive(true);
		introText.text = DataManager.Instance.GetTranslation("Intro0");
		HudManager.Instance.OnToggleMenuButtonClick();
		HudManager.Instance.TurnOnTutorialSkipButton();
	}

	public void OnNextButtonClick() {
		stepIdx++;
		// Steps 1 to 6 load "Intro1" to "Intro6"; the seventh press closes the panel and releases
		// the controls.
		if (stepIdx < 7) {
			introText.text = DataManager.Instance.GetTranslation ("Intro" + stepIdx.ToString ());
		} else {
			introPanel.SetActive(false);
			GameManager.isUIOpen = false;//tutorial UI가 사리지고 조작 가능 하도록...
		}
	}

	void Update() {
		// While the game is paused, neither Escape nor the scenario checks run.
		if (GameManager.isPaused == true) {
			return;
		}

		// Escape acts like the Next button only while the intro panel is shown.
		if (Input.GetKeyDown (KeyCode.Escape) && introPanel.activeSelf == true) {
			OnNextButtonClick ();
		}
		
		if(scenario1.activeSelf == true) {//힘든일-곡괭이, 문열기
			if (DataManager.Instance.playerData.tool.CompareTo ("WoodPickax") == 0) {
				link1.SetActive (true);
				gate1.SetActive (false);
				scenario1.SetActive (false);
			}
		}
		
		if(scenario2.activeSelf == true) {//광물채집, 문열기
			if (mineralHolder.childCount == 0) {
				link2.SetActive (true);
				gate2.SetActive (false);
				scenario2.SetActive (false);
			}
		}
		
		if(scenario3.activeSelf == true) {//잡몹
			if (DataManager.Instance.playerData.weapon.CompareTo ("WoodStick") == 0) {
				link3.SetActive (true);
				gate3.SetActive (false);
				scenario3.SetActive (false);
			}
		}

		if(scenario4.activeSelf == true) {//보스, 문열기
			if (enemyHolder.childCount == 0) {
				link4.SetActive (true);
				gate4.SetActive (false);
				scenario4.SetActive (false);
			}
		}
	}
}
