/*
 * Runs the train station screen. On opening, it sets each country button's access and its unlocked
 * colour. A station click then either buys the station (buy mode) or travels there (move mode).
 * Travel is free for the inappVideo flag, an open free-ticket window or an unlocked station;
 * otherwise a three-chest panel picks between a free ride and an ad dialog. Unlock state lives in
 * PlayerPrefs under the station name plus "Unlocked", and the free-ticket time under
 * "FreeTrainStationTicket" as a tick count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Soomla;

public class TrainStation : MonoBehaviour {
	/// <summary>
	/// Each child is one station. Its name is the key for access level, price, translation and
	/// PlayerPrefs, and its child at index 1 holds the level label.
	/// </summary>
	public Transform countries;
	public GameObject buyPanel;
	public Text stationNameText;
	public Text stationPriceText;
	public GameObject freeTicketBar;
	public Text freeTickTimeText;
	public GameObject stationPanel;
	public GameObject chancePanel;
	public Sprite chestBox;
	public Sprite chestTicket;
	public Sprite chestAds;
	public Button chestButton1;
	public Button chestButton2;
	public Button chestButton3;
	public Image chestImage1;
	public Image chestImage2;
	public Image chestImage3;
	public Image buyButton;
	/// <summary>
	/// Toggled by OnToggleBuyMode and reset to false each time ShowTrainStation opens the screen.
	/// </summary>
	bool isBuyMode;
	/// <summary>
	/// Set by a station click and read later by the buy confirmation and by GoFree and ShowAds,
	/// which run after the click handler has returned.
	/// </summary>
	GameObject clickedStation;
	string trainStation;
	
	/// <summary>
	/// True while fewer than 180 seconds have passed since the stored ticket time; only
	/// CheckFreeTicketTime sets it.
	/// </summary>
	bool isFreeTicket;
	StringBuilder stringBuilder = new StringBuilder();

	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ExitTrainStation ();
		}
	}

	public void ShowTrainStation() {//차역UI를 보여준다.
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.HideBannerView ();
		}

		//차역UI를 열때 구매모드를 없앤다.
		isBuyMode = false;
		// Same dim colour that OnToggleBuyMode uses for the off state, so the button matches the
		// reset mode.
		buyButton.color = new Color(0f, 0f, 0f, 0.392f);

		stationPanel.SetActive(true);
		chancePanel.SetActive(false);
		buyPanel.SetActive(false);

		// Runs before the loop, so isFreeTicket reflects the time the screen was opened when a
		// station is clicked.
		CheckFreeTicketTime();
		//국가별 접근 설정
		for (int i = 0; i < countries.childCount; i++) {
			Button button = countries.GetChild(i).GetComponent<Button> ();
			if (button) {
				//레벨별 접근
				int accessLevel = DataManager.Instance.GetSceneAccessLevel (countries.GetChild (i).name);
				//씬에서 나가는 문이 있는 역은 막는다.
				string startScene = DataManager.Instance.GetSceneNameFromGate (DataManager.Instance.playerData.startSceneName);
				// The station whose name equals the scene name derived from the player's start
				// scene is disabled whatever the player's level.
				if (button.name.CompareTo (startScene) == 0) {
					button.interactable = false;
				} else if( accessLevel > DataManager.Instance.playerData.level) {
					button.interactable = false;
				} else {
					button.interactable = true;
				}

				//언락된 씬인지 표시
				int isUnlocked = PlayerPrefs.GetInt(countries.GetChild(i).name + "Unlocked", 0); 
				if(isUnlocked == 1) {
					button.GetComponent<Image>().color = Color.green;
				} else {
					button.GetComponent<Image>().color = Color.white;
				}
			}

			// Runs for every child, including ones without a Button.
			SetLevelingText(i);
		}
	}

	void SetLevelingText(int index) {
		int accessLevel = DataManager.Instance.GetSceneAccessLevel (countries.GetChild (index).name);
		
		Text levelText = countries.GetChild(index).GetChild(1).GetComponent<Text>();

		// A negative access level hides the label; for example, level 5 shows "(Lv.5)".
		if(accessLevel >= 0) {
			levelText.text = "(Lv."+accessLevel.ToString()+")";
		} else {
			levelText.text  = string.Empty;
		}
	}

	//차역UI를 닫는다.
	public void ExitTrainStation() {
		GameManager.isUIOpen = false;
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
		this.gameObject.SetActive(false);
	}

	public void OnTrainDepartureClick() {//역이 클릭되는 이벤트함수
		// The clicked button comes from the EventSystem selection, so one handler serves every
		// station button without a parameter.
		GameObject clickStation = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		if(clickStation) {
			if(isBuyMode) {//구매모드
				clickedStation = clickStation;
				trainStation = clickStation.name;
				int isUnlocked = PlayerPrefs.GetInt(trainStation + "Unlocked", 0);

				// An already-unlocked station shows a message instead of the buy panel.
				if(isUnlocked == 0) {
					stationNameText.text = DataManager.Instance.GetTranslation(trainStation);
					stationPriceText.text = "$" + Services.GetCommaString(DataManager.Instance.GetStationPrice(trainStation));
					buyPanel.SetActive(true);
				} else {
					GameManager.Instance.ShowTranslationMessage("AlreadyHave");
					return;
				}
			} else {//이동모드
				//레벨별 접근
				Gate gate = DataManager.Instance.GetAccessCity(clickStation.name);
				if (DataManager.Instance.IsAcceptScene (gate)) {
					trainStation = clickStation.name;
					// Either flag skips both the unlock check and the chest game.
					if(IAPManager.Instance.inappVideo || isFreeTicket) {
						GoFree();
						return;
					}

					int isUnlocked = PlayerPrefs.GetInt(trainStation + "Unlocked", 0);
					if(isUnlocked == 1) {
						GoFree();
						return;
					} else {
						// A locked station with no free pass goes to the chest game instead of
						// travelling.
						ShowChancePanel();
					}
				} else {
					// A station whose gate IsAcceptScene rejects just closes the screen.
					ExitTrainStation();
				}
			}
		}
	}

	void ShowChancePanel() {
		chestImage1.sprite = chestBox;
		chestImage2.sprite = chestBox;
		chestImage3.sprite = chestBox;

		chestButton1.interactable = true;
		chestButton2.interactable = true;
		chestButton3.interactable = true;

		chancePanel.SetActive(true);
	}

	/// <summary>
	/// Records the chosen station as the destination. It then loads the scene that
	/// GetSceneNameFromGate returns for the player's start scene and closes the UI the way
	/// ExitTrainStation does.
	/// </summary>
	void GoFree() {
		DataManager.Instance.SetDestination(trainStation);
		string sceneName = DataManager.Instance.GetSceneNameFromGate (DataManager.Instance.playerData.startSceneName);
		FindObjectOfType<SceneController> ().LoadScene (sceneName);
		GameManager.isUIOpen = false;
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hands the chosen station to the dialog panel instead of loading a scene, then closes the
	/// screen.
	/// </summary>
	void ShowAds() {
		DialogPanel.Instance.ShowDialogTrainStation (trainStation);
		GameManager.isUIOpen = false;
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Locks all three chests so only one pick counts, then reveals the ticket in a random slot.
	/// This chest wins only when randNo is 0, so a free ride comes one time in three. The result
	/// runs one second later so the reveal stays visible. Invoke finds GoFree and ShowAds by name,
	/// so renaming either method breaks this.
	/// </summary>
	public void OnChest1ButtonClick() {
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;
		int randNo = Random.Range(0, 3);
		if(randNo == 0) {
			chestImage1.sprite = chestTicket;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestAds;
			Invoke("GoFree", 1f);
		} else if(randNo == 1) {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestTicket;
			chestImage3.sprite = chestAds;
			Invoke("ShowAds", 1f);
		} else {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestTicket;
			Invoke("ShowAds", 1f);
		}
	}

	/// <summary>
	/// Same as the first chest, but this chest wins when randNo is 1.
	/// </summary>
	public void OnChest2ButtonClick() {
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;
		int randNo = Random.Range(0, 3);
		if(randNo == 0) {
			chestImage1.sprite = chestTicket;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestAds;
			Invoke("ShowAds", 1f);
		} else if(randNo == 1) {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestTicket;
			chestImage3.sprite = chestAds;
			Invoke("GoFree", 1f);
		} else {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestTicket;
			Invoke("ShowAds", 1f);
		}
	}

	/// <summary>
	/// Same again, but this chest wins when randNo is 2.
	/// </summary>
	public void OnChest3ButtonClick() {
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;
		int randNo = Random.Range(0, 3);
		if(randNo == 0) {
			chestImage1.sprite = chestTicket;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestAds;
			Invoke("ShowAds", 1f);
		} else if(randNo == 1) {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestTicket;
			chestImage3.sprite = chestAds;
			Invoke("ShowAds", 1f);
		} else {
			chestImage1.sprite = chestAds;
			chestImage2.sprite = chestAds;
			chestImage3.sprite = chestTicket;
			Invoke("GoFree", 1f);
		}
	}

	/// <summary>
	/// Converts the stored tick count to elapsed seconds and keeps a 180-second free-ticket window.
	/// With the default "0", the elapsed time is the whole clock value, so there is no free ticket.
	/// A stored value that is not a whole number makes long.Parse throw.
	/// </summary>
	void CheckFreeTicketTime() {
		double seconds = -1d;
		string value = PlayerPrefs.GetString("FreeTrainStationTicket", "0");
		long previousTicks = long.Parse(value);
		long currentTicks = System.DateTime.Now.Ticks;
		long diff = currentTicks - previousTicks;
		seconds = new System.TimeSpan(diff).TotalSeconds;
		
		if(seconds >= 180f) {
			isFreeTicket = false;
			freeTicketBar.SetActive(false);
		} else {
			isFreeTicket = true;
			freeTicketBar.SetActive(true);
			stringBuilder.Length = 0;
			stringBuilder.Append(DataManager.Instance.GetTranslation("FreeTicketTime"));
			stringBuilder.Append(" ");
			// Example: with 100.4 seconds elapsed, 79.6 seconds remain, shown as 1 minute and 19
			// seconds (the floor of 79.6/60 and the floor of 79.6 mod 60).
			stringBuilder.Append(System.Math.Floor((180d - seconds)/60d).ToString("N0"));
			stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
			stringBuilder.Append(System.Math.Floor((180d - seconds)%60d).ToString("N0"));
			stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
			freeTickTimeText.text = stringBuilder.ToString();
		}
	}

	//구매모드 토글
	public void OnToggleBuyMode() {
		isBuyMode = !isBuyMode;
		if(isBuyMode) {
			buyButton.color = new Color(0.549f, 0.549f ,0.549f , 0.392f);
		} else {
			buyButton.color = new Color(0f, 0f, 0f , 0.392f);
		}
	}

	//구매버튼을 누른후 구매확인 버튼
	public void OnBuyAcceptButtonClick() {//차역을 산다
		// Uses trainStation and clickedStation from the last buy-mode click, so a buy-mode click
		// must come first.
		double price = DataManager.Instance.GetStationPrice (trainStation);
		if (DataManager.Instance.playerData.coin >= price) {
			GameManager.Instance.UseCoin (price);
			// This is the only place in the code shown that sets the unlock flag read by
			// ShowTrainStation and by station clicks.
			PlayerPrefs.SetInt (trainStation + "Unlocked", 1);
			clickedStation.GetComponent<Image> ().color = Color.green;
		} else {
			GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
		}
		buyPanel.SetActive(false);
	}

	//구매버튼을 누른후 구매취소 버튼
	public void OnBuyCancelButtonClick() {//차역을 사는걸 취소
		buyPanel.SetActive(false);
	}
}
