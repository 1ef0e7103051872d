/*
 * Drives one modal dialog panel. Each Show method writes a localized message into messageText,
 * stores the action to run on accept (and, for random boxes, on cancel) in
 * OnAcceptEvent/OnCancelEvent, sets isOpened and fires the animator's FadeIn trigger. The accept
 * and cancel button handlers fade the panel out, play a click, run the matching stored action and
 * then clear both actions. The actions spend coins or CitCoins, grant items and rewards, save
 * player data and load scenes through the game's managers. Unity Ads result callbacks either
 * complete a reward or, for the train ticket, reopen the dialog with a paid fallback, and
 * mini-game and television cooldowns compare the current time with tick counts kept in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Text;

public class DialogPanel : MonoBehaviour
{
	/// <summary>
	/// Cached instance behind the Instance property; it starts null and is filled on first access.
	/// </summary>
	private static DialogPanel instance;
	public static DialogPanel Instance {
		get {
			// Unity's overloaded == also treats a destroyed component as null, so after the panel
			// object is destroyed the next access searches the scene again for an object named
			// "DialogPanel"; if none exists, GameObject.Find returns null and the GetComponent
			// call throws.
			if (instance == null) {
				instance = GameObject.Find("DialogPanel").GetComponent<DialogPanel>();
			}
			return instance;
		}
	}


	/// <summary>
	/// Every Show method sets this with plain assignment, so each opening replaces any earlier
	/// accept action instead of adding to it; OnAcceptButtonClick reads and clears it.
	/// </summary>
	public event System.Action OnAcceptEvent;
	/// <summary>
	/// Only the OPEN_RANDOM_BOX dialog assigns a cancel action; ShowDialog and both button handlers
	/// reset it to null.
	/// </summary>
	public event System.Action OnCancelEvent;

	public Text messageText;
	/// <summary>
	/// Shared buffer for messages built from several translations; each user sets Length to 0 first
	/// so no text from an earlier dialog remains.
	/// </summary>
	private StringBuilder stringBuilder = new StringBuilder();
	public Animator anim;
	/// <summary>
	/// Destination given to ShowDialogTrainStation, kept until HandleTrainDestination or the coin
	/// fallback passes it to SetDestination.
	/// </summary>
	private string trainStation;
	/// <summary>
	/// Return gate for OnExitFromMine, filled by ShowDialogExitMine together with startingPoint; it
	/// holds a Gate, not a scene string.
	/// </summary>
	private Gate sceneName;
	private Gate startingPoint;
	/// <summary>
	/// Day count from ShowEverydayStatRewardPanel, reused on accept so the shown and the granted
	/// amounts come from the same number.
	/// </summary>
	private int everydayStatRewardDays;
	/// <summary>
	/// True while a Show method has faded the panel in; the accept and cancel clicks set it back to
	/// false.
	/// </summary>
	public bool isOpened;



	/* Dialog for TrainStation Exit */
	public void ShowDialogTrainStation(string destination)
	{
		// No dialog is opened here: the destination is stored and the rewarded video is handed to
		// AdmobManager, and the train handlers below use the stored value afterwards.
		trainStation = destination;
		AdmobManager.instance.ShowRewardVideo (trainStation);
	}

	public void ShowDialogExtraChance()
	{
		isOpened = true;
		messageText.text = DataManager.Instance.GetTranslation ("DialogExtraChanceVideo");
		// OnCancelEvent is left as it was; both button handlers clear it, so after any answered
		// dialog it is already null.
		OnAcceptEvent = OnExtraChance;
		anim.SetTrigger ("FadeIn");
	}

	public void ShowEverydayStatRewardPanel(int days)
	{
		everydayStatRewardDays = days;
		isOpened = true;
		// Example: days = 3 builds the translated lines with "3", then "+60" for stat and "+60"
		// for potion, since both rewards are 20 per day.
		stringBuilder.Length = 0;
		stringBuilder.Append (DataManager.Instance.GetTranslation ("DialogEverydayStatReward"));
		stringBuilder.Append ("\n");
		stringBuilder.Append (everydayStatRewardDays.ToString());
		stringBuilder.Append (" ");
		stringBuilder.Append (DataManager.Instance.GetTranslation ("PassedDays"));
		stringBuilder.Append ("\n");
		stringBuilder.Append (DataManager.Instance.GetTranslation ("Stat"));
		stringBuilder.Append (" : +");
		// Same 20-per-day formula as OnEverydayStatRewardAccept; the two must change together for
		// the message to match the grant.
		stringBuilder.Append((everydayStatRewardDays * 20).ToString());
		stringBuilder.Append ("\n");
		stringBuilder.Append (DataManager.Instance.GetTranslation ("Potion"));
		stringBuilder.Append (" : +");
		stringBuilder.Append((everydayStatRewardDays * 20).ToString());
		messageText.text = stringBuilder.ToString ();
		OnAcceptEvent = OnEverydayStatRewardAccept;
		anim.SetTrigger ("FadeIn");
	}

	public void ShowDialogExitMine(Gate city, Gate location)
	{
		isOpened = true;
		anim.SetTrigger ("FadeIn");
		// Stored for OnExitFromMine, which runs only if the player accepts.
		sceneName = city;
		startingPoint = location;
		messageText.text = DataManager.Instance.GetTranslation ("ExitFromMine");
		OnAcceptEvent = OnExitFromMine;
	}

	public void ShowEscapeBoss()
	{
		isOpened = true;
		anim.SetTrigger ("FadeIn");
		messageText.text = DataManager.Instance.GetTranslation ("EscapeFromBoss");
		OnAcceptEvent = OnEscapeFromBoss;
	}

	public void ShowRecallBoss()
	{
		isOpened = true;
		anim.SetTrigger ("FadeIn");
		// Builds the message plus a red price wrapped in rich-text color tags for the UI Text.
		stringBuilder.Length = 0;
		stringBuilder.Append (DataManager.Instance.GetTranslation ("RecallBoss"));
		stringBuilder.Append ("\n");
		stringBuilder.Append ("<color=#ff0000ff>$");
		// A MineRespawner is preferred; the FieldDesigner is asked only when no MineRespawner is
		// in the scene, and with neither the colored price is left empty.
		if (FindObjectOfType<MineRespawner> () != null) {
			stringBuilder.Append (Services.GetCommaString (FindObjectOfType<MineRespawner> ().RespawnBossPrice ()));
		} else if (FindObjectOfType<FieldDesigner> () != null) {
			stringBuilder.Append (Services.GetCommaString (FindObjectOfType<FieldDesigner> ().RespawnBossPrice ()));
		}
		stringBuilder.Append ("</color>");
		messageText.text = stringBuilder.ToString ();
		OnAcceptEvent = OnRecallBoss;
	}


	/* Dialog */
	public void ShowDialog(DialogEventType eventType)
	{
		// With the in-app purchase flag set, the random box goes straight to
		// AdmobManager.TakePotion and no dialog appears; this return comes before the actions are
		// reset, so earlier stored actions stay in place.
		if (IAPManager.Instance.inappBanner == true && eventType == DialogEventType.OPEN_RANDOM_BOX) {
			AdmobManager.instance.TakePotion ();
			return;
		}

		// Both actions are cleared so a case that binds none (such as
		// MISSION_SAVE_THE_EARTH_COMPLETE or a cooldown message) leaves Accept doing nothing but
		// closing the panel.
		OnAcceptEvent = null;
		OnCancelEvent = null;

		switch (eventType) {
		case DialogEventType.UNDEFINED:
			
			break;

			/* Tutorial Tool */
		case DialogEventType.TUTORIAL_GIVE_TOOL:
			// The tutorial first grants the pickaxe when the player has none; once it is owned,
			// accepting opens the bag's tool panel instead.
			if (DataManager.Instance.GetItemData ("WoodPickax").amount == 0) {
				OnAcceptEvent = OnEventTutorialEquipTool;
				messageText.text = DataManager.Instance.GetTranslation ("TutorialDialogGiveTool");
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("TutorialDialogEquipTool");
				OnAcceptEvent = OnEventTutorialEquipToolOpenBag;
			}
			break;

			/* Tutorial sword */
		case DialogEventType.TUTORIAL_GIVE_SWORD:
			// Same two-step pattern as the tool tutorial, using the WoodStick item and the sword
			// panel.
			if (DataManager.Instance.GetItemData ("WoodStick").amount == 0) {
				messageText.text = DataManager.Instance.GetTranslation ("TutorialDialogGiveSword");
				OnAcceptEvent = OnEventTutorialEquipSword;
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("TutorialDialogEquipSword");
				OnAcceptEvent = OnEventTutorialEquipSwordOpenBag;
			}
			break;

			/* Tutorial clear */
		case DialogEventType.TUTORIAL_END:
			messageText.text = DataManager.Instance.GetTranslation ("TutorialNpcEnd");
			OnAcceptEvent = OnEventTutorialEnd;
			break;

		case DialogEventType.TUTORIAL_AUTO_HEAL:
			messageText.text = DataManager.Instance.GetTranslation ("TutorialNpcAutoHealingText");
			OnAcceptEvent = OnEventTutorialAutHeal;
			break;

		case DialogEventType.TUTORIAL_LEVEL_UP:
			messageText.text = DataManager.Instance.GetTranslation ("TutorialNpcLevelUpText");
			OnAcceptEvent = OnEventTutorialLevelUp;
			break;

		case DialogEventType.MISSION_SAVE_THE_EARTH_COMPLETE:
			messageText.text = DataManager.Instance.GetTranslation ("MissionSaveTheEarthComplete");
			break;

		case DialogEventType.HP_RECOVERY:
			messageText.text = DataManager.Instance.GetTranslation ("DialogSleepInHome");
			OnAcceptEvent = OnEventHpFullyRecovered;
			break;

		case DialogEventType.BACK_TO_MAINSCENE:
			messageText.text = DataManager.Instance.GetTranslation ("DialogMessageBackToMain");
			OnAcceptEvent = OnEventBackToMainScene;
			break;

		case DialogEventType.BACK_TO_MYHOME:
			messageText.text = DataManager.Instance.GetTranslation ("DialogMessageBackToMyHome");
			OnAcceptEvent = OnEventBackToHomeScene;
			break;
			
		case DialogEventType.RESTART_AT_LAST_SAVEPOINT:
			break;

		case DialogEventType.OPEN_RANDOM_BOX:
			messageText.text = DataManager.Instance.GetTranslation ("DialogMessageOpenRandomBox");
			OnAcceptEvent = OnEventOpenChestBox;
			// Declining the box runs OnEventAbandomChestBox, which only reports that nothing
			// happened.
			OnCancelEvent = OnEventAbandomChestBox;
			break;

		case DialogEventType.DONATE:
			messageText.text = DataManager.Instance.GetTranslation ("DialogMessageDonator");
			OnAcceptEvent = OnEventDonate;
			break;

		case DialogEventType.DONATION_CENTER:
			messageText.text = DataManager.Instance.GetTranslation ("DialogMessageDonationCenter");
			OnAcceptEvent = OnEventDonationCenter;
			break;

		case DialogEventType.REWARD_TELEVISION:
			// Reward television is limited to once per 3000 seconds (50 minutes) since the time
			// HandleRewardTelevision stored.
			double televisionTimer = GetSecondsSinceLastGame(DialogEventType.REWARD_TELEVISION);
			if (televisionTimer >= 3000) {
				messageText.text = DataManager.Instance.GetTranslation ("DialogRewardTelevision");
				OnAcceptEvent = OnEventRewardTelevision;
			}
			else {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation("DialogRewardTelevisionNextTime"));
				stringBuilder.Append("\n");
				// Remaining time split into whole minutes and seconds. Example: 2500 seconds
				// elapsed leaves 500, shown as 8 minutes and 20 seconds.
				stringBuilder.Append(System.Math.Floor((3000 - televisionTimer) / 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
				stringBuilder.Append(System.Math.Floor((3000 - televisionTimer) % 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
				messageText.text = stringBuilder.ToString ();
			}
			break;

		case DialogEventType.ENGLAND_SWINDLER:
			// Owning any SteelGun ends the offer: only the finished speech is shown and no accept
			// action is set.
			if (DataManager.Instance.GetItemData("SteelGun").amount > 0) {
				messageText.text = DataManager.Instance.GetTranslation ("NpcEnglandSwindlerSpeechDone");
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("NpcEnglandSwindlerSpeech");
				OnAcceptEvent = OnEventRandonSteelGunReward;
			}
			break;

		case DialogEventType.APP_REVIEW:
			messageText.text = DataManager.Instance.GetTranslation ("DialogReviewApp");
			OnAcceptEvent = OnAcceptAppReview;
			break;

		case DialogEventType.NEW_YEAR_PRESENT:
			messageText.text = DataManager.Instance.GetTranslation ("NpcDeveloperPresent");
			OnAcceptEvent = OnAcceptMinerDrone;
			break;

		case DialogEventType.OPEN_COMMUNITY:
			messageText.text = DataManager.Instance.GetTranslation ("NpcCentralCommunityExplain");
			OnAcceptEvent = OnOpenCommunity;
			break;

		case DialogEventType.RESET_STAT_DEVELOPER:
			messageText.text = DataManager.Instance.GetTranslation ("NpcDeveloperResetStat");
			OnAcceptEvent = OnOpenResetPanel;
			break;

		case DialogEventType.UNLIMITED_REVIVAL_PACKAGE_REQUIRED:
			messageText.text = DataManager.Instance.GetTranslation ("UnlimitedRevivalPackageRequired");
			OnAcceptEvent = OnUnlimitedRevivalPanel;
			break;

		case DialogEventType.MISSION_TO_MARS:
			messageText.text = DataManager.Instance.GetTranslation ("MissionToMarsProject");
			OnAcceptEvent = OnAcceptMissionToMars;
			break;

		case DialogEventType.REFILL_HP_POTION:
			messageText.text = DataManager.Instance.GetTranslation ("WatchVideoToHealPotion");
			OnAcceptEvent = OnAcceptHealingPotionVideo;
			break;

		case DialogEventType.PURE_WATER_TECH_NPC:
			// The tech NPC offers crafting only while the player owns no PureWaterTech; otherwise
			// it just says the tech is owned.
			if (DataManager.Instance.GetItemData ("PureWaterTech").amount == 0) {
				messageText.text = DataManager.Instance.GetTranslation ("NpcCraftEarthPureWater");
				OnAcceptEvent = OnAcceptPureWaterTech;
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("HaveEarthPureWater");
			}
			break;

		case DialogEventType.BACTERIAL_EXTRACT_TECH_NPC:
			if (DataManager.Instance.GetItemData ("BacterialExtractTech").amount == 0) {
				messageText.text = DataManager.Instance.GetTranslation ("NpcCraftBacterialExtractTech");
				OnAcceptEvent = OnAcceptBacterialTech;
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("HaveBacterialExtractTech");
			}
			break;

		case DialogEventType.BACTERIAL_SCIENTIST:
			// The reverse of the tech NPC check: extraction is offered only once
			// BacterialExtractTech is owned.
			if (DataManager.Instance.GetItemData ("BacterialExtractTech").amount == 0) {
				messageText.text = DataManager.Instance.GetTranslation ("BacterialExtractTechRequired");
			} else {
				messageText.text = DataManager.Instance.GetTranslation ("BacterialExtractStart");
				OnAcceptEvent = OnAcceptBacterialExtract;
			}
			break;

		case DialogEventType.DRAGON_LAB:
			messageText.text = DataManager.Instance.GetTranslation ("DragonLabWelcome");
			OnAcceptEvent = OnAcceptDragonLab;
			break;

		case DialogEventType.GAME_MATH:
			// Math game cooldown is 600 seconds. Example: 400 seconds elapsed leaves 200, shown as
			// floor(200 / 60) = 3 minutes and floor(200 % 60) = 20 seconds.
			double mathTimer = GetSecondsSinceLastGame(DialogEventType.GAME_MATH);
			if (mathTimer >= 600) {
				messageText.text = DataManager.Instance.GetTranslation ("DialogMathGame");
				OnAcceptEvent = OnMathGameStart;
			}
			else {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation("DialogMathGameNextTime"));
				stringBuilder.Append("\n");
				stringBuilder.Append(System.Math.Floor((600 - mathTimer) / 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
				stringBuilder.Append(System.Math.Floor((600 - mathTimer) % 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
				messageText.text = stringBuilder.ToString ();
			}
			break;

		case DialogEventType.GAME_REMEMBER:
			double rememberGameTimer = GetSecondsSinceLastGame(DialogEventType.GAME_REMEMBER);
			// Remember game cooldown is 300 seconds; the remaining time is shown the same way as
			// for the math game.
			if (rememberGameTimer >= 300) {
				messageText.text = DataManager.Instance.GetTranslation ("DialogRememberGame");
				OnAcceptEvent = OnRememberGameStart;
			}
			else {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation("DialogRememberGameNextTime"));
				stringBuilder.Append("\n");
				stringBuilder.Append(System.Math.Floor((300 - rememberGameTimer) / 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
				stringBuilder.Append(System.Math.Floor((300 - rememberGameTimer) % 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
				messageText.text = stringBuilder.ToString ();
			}
			break;

		case DialogEventType.GAME_CURLING:
			double curlingGameTimer = GetSecondsSinceLastGame(DialogEventType.GAME_CURLING);
			if (curlingGameTimer >= 0) {
				messageText.text = DataManager.Instance.GetTranslation ("DialogCurlingGame");
				OnAcceptEvent = OnCurlingGameStart;
			}
			else {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation("DialogMathGameNextTime"));
				stringBuilder.Append("\n");
				stringBuilder.Append(((600 - curlingGameTimer) / 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
				stringBuilder.Append(((600 - curlingGameTimer) % 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
				messageText.text = stringBuilder.ToString ();
			}
			break;

		case DialogEventType.GAME_SNIPER:
			double sniperGameTimer = GetSecondsSinceLastGame(DialogEventType.GAME_SNIPER);
			if (sniperGameTimer >= 1) {
				messageText.text = DataManager.Instance.GetTranslation ("DialogSniperGame");
				OnAcceptEvent = OnSniperGameStart;
			}
			else {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation("DialogSniperGameNextTime"));
				stringBuilder.Append("\n");
				stringBuilder.Append(((300 - sniperGameTimer) / 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));
				stringBuilder.Append(((300 - sniperGameTimer) % 60.0).ToString("N0"));
				stringBuilder.Append(DataManager.Instance.GetTranslation("Second"));
				messageText.text = stringBuilder.ToString ();
			}
			break;
		}

		// Every case that gets here opens the panel; UNDEFINED and RESTART_AT_LAST_SAVEPOINT set
		// no text, so they show the message the panel already held.
		isOpened = true;
		anim.SetTrigger ("FadeIn");
	}


	/* Touch Event */
	public void OnAcceptButtonClick()
	{
		// State and fade-out are updated before the action runs, so an action that opens another
		// dialog can set isOpened and FadeIn again after this.
		isOpened = false;
		anim.SetTrigger ("FadeOut");
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);

		// The stored action runs once and is then cleared; an action that assigns a new
		// OnAcceptEvent while running here has that assignment wiped by the clear.
		if (OnAcceptEvent != null) {
			OnAcceptEvent ();
			OnAcceptEvent = null;
		}

		// The unused cancel action is dropped so it cannot fire on a later dialog.
		OnCancelEvent = null;
	}

	public void OnCancelButtonClick()
	{
		isOpened = false;
		anim.SetTrigger ("FadeOut");
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);

		// Mirror of OnAcceptButtonClick: run and clear the cancel action, then drop the accept
		// action.
		if (OnCancelEvent != null) {
			OnCancelEvent ();
			OnCancelEvent = null;
		}

		OnAcceptEvent = null;
	}




	/* Touch Action */
	/** Math Game **/
	private void OnMathGameStart()
	{
		// Each mini-game costs one CitCoin, spent before the scene loads; with none, only a
		// message is shown.
		ItemData citCoin = DataManager.Instance.GetItemData ("CitCoin");

		if (citCoin.amount >= 1) {
			GameManager.Instance.UseItem (citCoin, 1);
			PanelController.Instance.LoadScene ("GameMath");
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughCitCoin");
		}
	}

	/** Remember Game **/
	private void OnRememberGameStart()
	{
		ItemData citCoin = DataManager.Instance.GetItemData ("CitCoin");

		if (citCoin.amount >= 1) {
			GameManager.Instance.UseItem (citCoin, 1);
			PanelController.Instance.LoadScene ("GameRemember");
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughCitCoin");
		}
	}

	/** Sniper Game **/
	private void OnSniperGameStart()
	{
		ItemData citCoin = DataManager.Instance.GetItemData ("CitCoin");

		if (citCoin.amount >= 1) {
			GameManager.Instance.UseItem (citCoin, 1);
			// The sniper game loads by build index 5 through LoadingScreenManager rather than by
			// scene name like the other mini-games.
			LoadingScreenManager.LoadScene (5);
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughCitCoin");
		}
	}

	/** Curling Game **/
	private void OnCurlingGameStart()
	{
		ItemData citCoin = DataManager.Instance.GetItemData ("CitCoin");

		if (citCoin.amount >= 1) {
			GameManager.Instance.UseItem (citCoin, 1);
			PanelController.Instance.LoadScene ("GameCurling");
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughCitCoin");
		}
	}

	private void OnAcceptAppReview()
	{
		Application.OpenURL ("market://details?id=com.example.citymineral");
	}

	private void OnAcceptMinerDrone()
	{
		// hasDrone is an int flag where 1 means owned; granting sets level 1 both in memory and in
		// PlayerPrefs so it persists.
		if (DataManager.Instance.minerDroneData.hasDrone == 1) {
			GameManager.Instance.ShowTranslationMessage ("AlreadyHasDrone");
			return;
		}
		DataManager.Instance.minerDroneData.hasDrone = 1;
		DataManager.Instance.minerDroneData.level = 1;
		PlayerPrefs.SetInt ("MinerDroneOwn", 1);
		PlayerPrefs.SetInt ("MinerDroneLevel", 1);
		GameManager.Instance.ShowMessage(DataManager.Instance.GetTranslation("BuyMinerDroneComplete"));
		HudManager.Instance.SetMinerDrone (true);
	}

	private void OnEventRewardTelevision()
	{
		// Shows a Unity Ads placement; HandleRewardTelevision gets the outcome, records the time
		// and pays out only for a finished video.
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleRewardTelevision;
		Advertisement.Show("repairMinerDrone", options);
	}

	private void OnEventRandonSteelGunReward()
	{
		// The roll costs 50000 coins win or lose. Random.Range with int arguments excludes the
		// upper bound, so guess is 0 to 99 and only 77 wins, a 1 in 100 chance.
		if (DataManager.Instance.playerData.coin >= 50000) {
			int guess = Random.Range (0, 100);
			GameManager.Instance.ShowMessage (DataManager.Instance.GetTranslation ("NpcEnglandSwindlerRollingStone"));
			GameManager.Instance.ShowMessage (DataManager.Instance.GetTranslation ("NpcRollingStoneResult") + " " + guess.ToString ());
			if (guess == 77) {
				GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("SteelGun"), 1);
				GameManager.Instance.ShowMessage (DataManager.Instance.GetTranslation ("NpcEnglandSwindlerSpeechDone"));
			} else {
				GameManager.Instance.ShowMessage (DataManager.Instance.GetTranslation ("NpcEnglandSwindlerFail"));
			}
			GameManager.Instance.UseCoin (50000);
		} else {			
			string msg = DataManager.Instance.GetTranslation ("NotEnoughCoin");
			GameManager.Instance.ShowMessage (msg);
		}
	}

	public void OnEventTrainDeparture()
	{
		// Public entry for the train ticket ad; HandleTrainDestination receives its result.
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleTrainDestination;
		Advertisement.Show("trainStationTicket", options);
	}

	/// <summary>
	/// Paid fallback offered when the train ad does not finish: 10000 coins buy the trip to the
	/// stored trainStation.
	/// </summary>
	private void OnEventTrainDepartureAdsEmpty()
	{
		if (DataManager.Instance.playerData.coin >= 10000) {
			GameManager.Instance.UseCoin (10000);
			DataManager.Instance.SetDestination (trainStation);
			// This local string hides the Gate field of the same name; the scene comes from
			// startSceneName, read after SetDestination has run.
			string sceneName = DataManager.Instance.GetSceneNameFromGate (DataManager.Instance.playerData.startSceneName);
			FindObjectOfType<SceneController> ().LoadScene (sceneName);
		} else {
			GameManager.Instance.ShowTranslationMessage ("NotEnoughCoin");
		}

	}

	public void OnEventHpFullyRecovered()
	{
		// Requests a full-screen ad, then sets hp to tMaxHp.
		AdmobManager.instance.ShowFullAds (false);
		DataManager.Instance.playerData.hp = DataManager.Instance.playerData.tMaxHp;
		string msg = DataManager.Instance.GetTranslation ("HpFullyRecovered");
		GameManager.Instance.ShowMessage (msg);
	}

	public void OnEventTutorialEnd()
	{
		HudManager.Instance.TurnOffTutorialSkipButton ();
		// Tutorial end moves the saved start to MY_HOME with entry position CENTRAL_ASIA before
		// loading, the pair the other return-home actions use.
		DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
		DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
		FindObjectOfType<SceneController> ().LoadScene (DataManager.Instance.GetSceneNameFromGate (Gate.MY_HOME));
	}

	public void OnExtraChance()
	{
		AdmobManager.instance.ShowExtraChanceVideo ();
	}

	public void OnAcceptPureWaterTech()
	{
		FindObjectOfType<PureWaterCraftPanel> ().ShowPureWaterTechCraft ();
	}

	public void OnAcceptDragonLab()
	{
		PanelController.Instance.LoadScene ("UIDragonPanel");
	}

	public void OnAcceptBacterialExtract()
	{
		// The craft settings are written before OpenCraftPanel is called.
		DataManager.Instance.craftMode = ItemCategory.MINERAL;
		DataManager.Instance.craftCity = Gate.MARS_SECTOR_I;
		DataManager.Instance.craftGunType = false;
		GameManager.Instance.OpenCraftPanel (false);
	}

	public void OnAcceptBacterialTech()
	{
		FindObjectOfType<BacterialExtractTechPanel> ().ShowBacterialExtractTechCraft ();
	}

	public void OnEventDonationCenter()
	{
		FindObjectOfType<DonationCenterPanel> ().ShowDonationCenter ();
	}

	public void OnAcceptHealingPotionVideo()
	{
		AdmobManager.instance.ShowHealingPotionVideo ();
	}

	public void OnExitFromMine()
	{
		// Uses the gates stored by ShowDialogExitMine; without that earlier call the fields hold
		// whatever they last held, starting from the enum default.
		DataManager.Instance.playerData.startSceneName = sceneName;
		DataManager.Instance.playerData.startScenePosition = startingPoint;
		FindObjectOfType<SceneController> ().LoadScene (DataManager.Instance.GetSceneNameFromGate (sceneName));
		// Random.Range(0, 3) yields 0, 1 or 2, so a full-screen ad follows about one exit in
		// three.
		int adsValue = Random.Range (0, 3);
		if (adsValue == 1) {
			AdmobManager.instance.ShowFullAds (false);
		}
	}

	private void OnEverydayStatRewardAccept()
	{
		// Example: everydayStatRewardDays = 2 adds 40 to remainPoints and 40 to remainPotion, both
		// also written to PlayerPrefs.
		DataManager.Instance.playerData.remainPoints += everydayStatRewardDays * 20;
		DataManager.Instance.playerData.remainPotion += everydayStatRewardDays * 20;
		PlayerPrefs.SetInt ("RemainPoints", DataManager.Instance.playerData.remainPoints);
		PlayerPrefs.SetInt ("PlayerPotion", DataManager.Instance.playerData.remainPotion);
		HudManager.Instance.ToggleLevelUpFlag (true);
		HudManager.Instance.OnRefreshHealingPotionAmount ();
		// Subtracting the time of day from now gives today's midnight in ticks, so the stored time
		// marks the day of the reward, not the moment.
		long todayTicks = System.DateTime.Now.Ticks - System.DateTime.Now.TimeOfDay.Ticks;
		PlayerPrefs.SetString ("EverydayStatLastRewardTime", todayTicks.ToString ());
		PlayerPrefs.Save ();
	}

	public void OnEscapeFromBoss()
	{
		HudManager.Instance.TurnOffBossExitHud (true);
	}

	public void OnRecallBoss()
	{
		// The price is found the same way as in ShowRecallBoss, MineRespawner first, so the charge
		// matches the shown amount; it stays 0 if neither object exists.
		double recallPrice = 0;
		if (FindObjectOfType<MineRespawner> () != null) {
			recallPrice = FindObjectOfType<MineRespawner> ().RespawnBossPrice ();
		} else if (FindObjectOfType<FieldDesigner> () != null) {
			recallPrice = FindObjectOfType<FieldDesigner> ().RespawnBossPrice ();
		}
		if (DataManager.Instance.playerData.coin >= recallPrice) {
			GameManager.Instance.UseCoin (recallPrice);
			string msg = DataManager.Instance.GetTranslation ("BossAppeared");
			GameManager.Instance.ShowMessage (msg);
			// The boss respawns through whichever object supplied the price.
			if (FindObjectOfType<MineRespawner> () != null) {
				FindObjectOfType<MineRespawner> ().RespawnBoss ();
			} else if (FindObjectOfType<FieldDesigner> () != null) {
				FindObjectOfType<FieldDesigner> ().RespawnBoss ();
			}
			HudManager.Instance.TurnBossRecall ();
		} else {
			string msg = DataManager.Instance.GetTranslation ("NotEnoughCoin");
			GameManager.Instance.ShowMessage (msg);
		}
	}

	public void OnEventEmergencyCenter()
	{
		if (DataManager.Instance.playerData.coin >= 500) {
			// Heals 30% of maxHp, truncated to int, then clamps to maxHp, for 500 coins. Example:
			// maxHp 250 adds 75; at hp 200 that makes 275, clamped to 250.
			DataManager.Instance.playerData.hp += (int)(DataManager.Instance.playerData.maxHp * 0.3f);

			if (DataManager.Instance.playerData.hp > DataManager.Instance.playerData.maxHp) {
				DataManager.Instance.playerData.hp = DataManager.Instance.playerData.maxHp;
			}

			string msg = DataManager.Instance.GetTranslation ("HpFullyRecovered");
			GameManager.Instance.ShowMessage (msg);
			GameManager.Instance.UseCoin (500);
		} else {
			string msg = DataManager.Instance.GetTranslation ("NotEnoughCoin");
			GameManager.Instance.ShowMessage (msg);
		}
	}

	public void OnOpenCommunity()
	{
		string FacebookCommunityURL = "https://www.facebook.com/groups/examplecommunity/";
		string NaverCommunityURL = "http://cafe.naver.com/examplecommunity/";

		// Picks one of two community pages: one when the configured language compares equal to
		// "Korean", the other for every other language.
		if (DataManager.Instance.configData.language.CompareTo ("Korean") == 0) {
			Application.OpenURL (NaverCommunityURL);
		} else {
			Application.OpenURL (FacebookCommunityURL);
		}
	}

	public void OnOpenResetPanel()
	{
		PanelController.Instance.LoadScene ("UIResetStatPanel");
	}

	public void OnUnlimitedRevivalPanel()
	{
		// Player and item data are saved, then MainScene loads through the plain SceneManager
		// rather than SceneController.
		DataManager.Instance.SavePlayerData ();
		DataManager.Instance.SaveItemData ();
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainScene");
	}

	public void OnAcceptMissionToMars()
	{
		// A PlayerPrefs flag equal to 1 sends the player straight to MARS; otherwise the start
		// becomes KINGDOM at position MARS and the GameSpaceship scene loads.
		if (PlayerPrefs.GetInt ("MissionToMarsGateOpen") == 1) {
			DataManager.Instance.SavePlayerData ();
			DataManager.Instance.SaveItemData ();
			DataManager.Instance.playerData.startSceneName = Gate.MARS;
			DataManager.Instance.playerData.startScenePosition = Gate.KINGDOM;
			FindObjectOfType<SceneController> ().LoadScene (DataManager.Instance.GetSceneNameFromGate (Gate.MARS));
		} else {
			DataManager.Instance.playerData.startSceneName = Gate.KINGDOM;
			DataManager.Instance.playerData.startScenePosition = Gate.MARS;
			// In this branch the start fields are set before saving, so the saved player data
			// already holds them when GameSpaceship loads.
			DataManager.Instance.SavePlayerData ();
			DataManager.Instance.SaveItemData ();
			UnityEngine.SceneManagement.SceneManager.LoadScene ("GameSpaceship");
		}
	}

	public void OnEventDonate()
	{
		// Donating costs 10000 coins, paid before the full-screen ad is requested.
		if (DataManager.Instance.playerData.coin >= 10000) {
			GameManager.Instance.UseCoin (10000);
			AdmobManager.instance.ShowFullAds (true);
		} else {
			string msg = DataManager.Instance.GetTranslation ("NotEnoughCoin");
			GameManager.Instance.ShowMessage (msg);
		}
	}

	public void OnEventBackToMainScene()
	{
		// The banner is hidden only while ads are on, and challenge mode is left via
		// DisableSummonMode, before data is saved and MainScene loads.
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.HideBannerView ();
		}

		if (GameManager.Instance.isChallengeMode) {
			GameManager.Instance.DisableSummonMode ();
		}
		DataManager.Instance.SavePlayerData ();
		DataManager.Instance.SaveItemData ();
		UnityEngine.SceneManagement.SceneManager.LoadScene ("MainScene");
	}

	public void OnEventBackToHomeScene()
	{
		// Closes the miner panel first, then saves and sends the player to MY_HOME at
		// CENTRAL_ASIA.
		HudManager.Instance.OnMinerCloseButtonClick ();
		DataManager.Instance.SavePlayerData ();
		DataManager.Instance.SaveItemData ();
		DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
		DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
		FindObjectOfType<SceneController> ().LoadScene ( DataManager.Instance.GetSceneNameFromGate(Gate.MY_HOME) );
	}

	public void OnEventLoadMyHomeScne()
	{
		// Unlike OnEventBackToHomeScene, nothing is saved here; the player is respawned at home
		// before the start fields are set.
		GameManager.Instance.player.RespawnHome ();
		DataManager.Instance.playerData.startSceneName = Gate.MY_HOME;
		DataManager.Instance.playerData.startScenePosition = Gate.CENTRAL_ASIA;
		FindObjectOfType<SceneController> ().LoadScene ( DataManager.Instance.GetSceneNameFromGate(Gate.MY_HOME) );
	}

	public void OnEventOpenChestBox()
	{
		AdmobManager.instance.ShowFullAds (true);
	}

	public void OnEventAbandomChestBox()
	{
		GameManager.Instance.ShowTranslationMessage ("NothingHappen");
	}




	/***** Ad Event *****/
	/** Train Ticket **/
	void HandleTrainDestination(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			// A finished video grants the trip with no coin cost.
			DataManager.Instance.SetDestination (trainStation);
			string sceneName = DataManager.Instance.GetSceneNameFromGate (DataManager.Instance.playerData.startSceneName);
			FindObjectOfType<SceneController> ().LoadScene (sceneName);
			break;
		default :
			// For any other result the dialog reopens with the coin fallback; both actions are
			// cleared first so only OnEventTrainDepartureAdsEmpty is bound, and isOpened is not
			// changed.
			OnAcceptEvent = null;
			OnCancelEvent = null;
			messageText.text = DataManager.Instance.GetTranslation ("DialogTrainStationAdsEmpty");
			OnAcceptEvent = OnEventTrainDepartureAdsEmpty;
			anim.SetTrigger ("FadeIn");
			break;
		}

		// Whatever the result, the banner is shown again while ads are on.
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
	}

	void HandleRewardTelevision(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			// Records now in ticks under RewardTelevision, the key GetSecondsSinceLastGame reads
			// for the 3000-second cooldown.
			PlayerPrefs.SetString ("RewardTelevision", System.DateTime.Now.Ticks.ToString());
			// Payout scales with level: level 10 gives 10 * 1000 * a random factor from 0.5 to
			// 0.99, so 5000 to 9900 coins after truncation to int, with no experience.
			int giveAway = (int)(DataManager.Instance.playerData.level * 1000 * Random.Range (0.5f, 0.99f));
			GameManager.Instance.GainCoinExp (giveAway, 0);
			break;
		default :
			// A video that did not finish closes the panel through the cancel path, which also
			// drops any stored actions.
			OnCancelButtonClick ();
			break;
		}

		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
	}

	/* Tutorial Event */
	public void OnEventTutorialEquipTool()
	{
		// Guard so repeating the dialog grants a pickaxe only while the player owns none.
		if (DataManager.Instance.GetItemData ("WoodPickax").amount == 0) {
			GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("WoodPickax"), 1);
		}
	}

	public void OnEventTutorialEquipToolOpenBag()
	{
		GameManager.Instance.minerBagPanel.SetActive (true);
		GameManager.Instance.OpenBagToolPanel ();
	}

	public void OnEventTutorialEquipSword()
	{
		if (DataManager.Instance.GetItemData ("WoodStick").amount == 0) {
			GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("WoodStick"), 1);
		}
	}

	public void OnEventTutorialEquipSwordOpenBag()
	{
		GameManager.Instance.minerBagPanel.SetActive (true);
		GameManager.Instance.OpenBagSwordPanel ();
	}

	public void OnEventTutorialAutHeal()
	{
		// This step turns HudManager's ads toggle on if it is off; when it is already on, it only
		// shows a message.
		if (HudManager.Instance.IsAdsOn ()) {
			GameManager.Instance.ShowTranslationMessage ("TutorialNpcAutoHealingAlreadyOn");
		} else {
			HudManager.Instance.ToggleAds ();
		}
	}

	public void OnEventTutorialLevelUp()
	{
		// The bag panel is activated before the stat view is opened.
		GameManager.Instance.minerBagPanel.SetActive (true);
		HudManager.Instance.OnStatButtonClick ();
	}


	// GameTimer
	double GetSecondsSinceLastGame(DialogEventType gameType)
	{
		// Any other event type, or a missing key, gives "0", making the elapsed time the whole
		// Now.Ticks count, so a game never played before is always past its cooldown.
		string lastGamePlayTime = "0";
		if (gameType == DialogEventType.GAME_MATH) {
			lastGamePlayTime = PlayerPrefs.GetString ("GameMath", "0");
		} else if (gameType == DialogEventType.GAME_CURLING) {
			lastGamePlayTime = PlayerPrefs.GetString ("GameCurling", "0");
		} else if (gameType == DialogEventType.GAME_REMEMBER) {
			lastGamePlayTime = PlayerPrefs.GetString ("GameRemember", "0");
		} else if (gameType == DialogEventType.GAME_SNIPER) {
			lastGamePlayTime = PlayerPrefs.GetString ("GameSniper", "0");
		} else if (gameType == DialogEventType.REWARD_TELEVISION) {
			lastGamePlayTime = PlayerPrefs.GetString ("RewardTelevision", "0");
		}

		// The stored string must be a decimal tick count; anything else makes long.Parse throw a
		// FormatException.
		long lastGameTime = long.Parse (lastGamePlayTime);
		long elapsedTicks = System.DateTime.Now.Ticks - lastGameTime;
		// Ticks are 100-nanosecond units that TotalSeconds converts; if the clock is set back
		// before the stored time, the result is negative.
		return new System.TimeSpan (elapsedTicks).TotalSeconds;
	}
}
