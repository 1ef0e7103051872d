/*
 * Displays an NPC's quest and tracks its progress through a state stored in PlayerPrefs under
 * quest.Quester. ShowQuest loads the quest, picks translated text by appending Progress or
 * Complete to the quester key, and lists the rewards. It shows the accept button only when
 * IsQuestSatisfied passes. OnCompleteButtonClick then either pays the quest cost, grants the
 * rewards and advances the state, or in state 2 opens the factory panel. GameManager.isUIOpen is
 * set while the panel is shown and cleared when it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class QuestPanel : MonoBehaviour {
	
	private DataSheetQuest.Param quest;
	private CanvasGroup canvasGroup;
	public Button acceptButton;
	public Text contextText;
	public Text progressText;
	public Text rewardText;
	/// <summary>
	/// 0 means open, 1 done, 2 done with a factory reward; it reads 0 when no key has been saved.
	/// </summary>
	private int questState;
	/// <summary>
	/// Filled by ShowQuest in state 0 and read by OnCompleteButtonClick, so ShowQuest must run
	/// first.
	/// </summary>
	private List<RewardItem> questRewards = new List<RewardItem>();
	private StringBuilder stringBuilder = new StringBuilder();

	private void Start(){
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		// The NPC sound and the banner hiding happen once, when the component starts, not on each
		// ShowQuest.
		SoundManager.Instance.EfxEnviroment (EnviromentClip.NPC);
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.HideBannerView ();
		}
	}

	public void ShowQuest(string quester){
		GameManager.isUIOpen = true;
		quest = DataManager.Instance.GetQuestData (quester);
		questState = PlayerPrefs.GetInt (quest.Quester, 0);
		if (questState == 0) {
			stringBuilder.Length = 0;
			stringBuilder.Append(quester);
			stringBuilder.Append("Progress");
			contextText.text = DataManager.Instance.GetTranslation (stringBuilder.ToString()); 
			progressText.gameObject.SetActive(true);
			progressText.text = DataManager.Instance.GetTranslation ("QuestReward");
			stringBuilder.Length = 0;

			questRewards.Clear ();
			// UNDEFINED marks an unused reward slot; each used slot is added to questRewards and
			// shown as its translated name followed by " +" and the amount.
			if (quest.Reward1.CompareTo ("UNDEFINED") != 0) {
				RewardItem reward = Services.GetRewardItem (quest.Reward1);
				questRewards.Add (reward);
				stringBuilder.Append (DataManager.Instance.GetTranslation (reward.itemName));
				stringBuilder.Append (" +");
				stringBuilder.Append (reward.reward.ToString ());
			}
			if (quest.Reward2.CompareTo ("UNDEFINED") != 0) {
				RewardItem reward = Services.GetRewardItem (quest.Reward2);
				questRewards.Add (reward);
				stringBuilder.Append (" / ");
				stringBuilder.Append (DataManager.Instance.GetTranslation (reward.itemName));
				stringBuilder.Append (" +");
				stringBuilder.Append (reward.reward.ToString ());
			}
			if (quest.Reward3.CompareTo ("UNDEFINED") != 0) {
				RewardItem reward = Services.GetRewardItem (quest.Reward3);
				questRewards.Add (reward);
				stringBuilder.Append (" / ");
				stringBuilder.Append (DataManager.Instance.GetTranslation (reward.itemName));
				stringBuilder.Append (" +");
				stringBuilder.Append (reward.reward.ToString ());
			}
			// The factory reward is shown by name only, with a separator only when earlier rewards
			// were already written.
			if (quest.RewardFactory.CompareTo ("UNDEFINED") != 0) {
				if(stringBuilder.Length > 0){
					stringBuilder.Append (" / ");
				}
				stringBuilder.Append (DataManager.Instance.GetTranslation (quest.RewardFactory));
			}
			rewardText.text = stringBuilder.ToString();

			// In state 0 the button appears only if the requirement is met right now.
			acceptButton.gameObject.SetActive(IsQuestSatisfied ());
		} else if (questState == 1) {
			acceptButton.gameObject.SetActive(false);
			progressText.gameObject.SetActive (false);
			stringBuilder.Length = 0;
			stringBuilder.Append(quester);
			stringBuilder.Append("Complete");
			contextText.text = DataManager.Instance.GetTranslation (stringBuilder.ToString()); 
		} else if (questState == 2) {
			// State 2 keeps the button so the player can come back and open the factory.
			acceptButton.gameObject.SetActive(true);
			progressText.gameObject.SetActive (false);
			stringBuilder.Length = 0;
			stringBuilder.Append(quester);
			stringBuilder.Append("Complete");
			contextText.text = DataManager.Instance.GetTranslation (stringBuilder.ToString()); 
		}

		canvasGroup.alpha = 1;
		canvasGroup.blocksRaycasts = true;
	}
	
	private void Update(){
		if (Input.GetKeyDown (KeyCode.Escape) && canvasGroup.alpha == 1) {
			OnBackButtonClick();
		}        
	}
	public void OnBackButtonClick(){
		if (HudManager.Instance.IsAdsOn ()) {
			AdmobManager.instance.ShowBannerView ();
		}
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		canvasGroup.alpha = 0;
		canvasGroup.blocksRaycasts = false;
		GameManager.isUIOpen = false;
	}
	public void OnCompleteButtonClick(){
		if (questState == 0) {
			// The quest cost is taken before any reward is granted.
			CompleteQuest (); 
			int coin = 0;
			int exp = 0;
			// Coin and Exp rewards are collected and granted in one GainCoinExp call; any other
			// name is looked up as an item and granted.
			for (int i = 0; i < questRewards.Count; i++) {
				if (questRewards [i].itemName.CompareTo ("Coin") == 0) {
					coin = questRewards [i].reward;
				} else if (questRewards [i].itemName.CompareTo ("Exp") == 0) {
					exp = questRewards [i].reward;
				} else {
					GameManager.Instance.GainItem (DataManager.Instance.GetItemData (questRewards [i].itemName), questRewards [i].reward);
				}
			}
			GameManager.Instance.GainCoinExp (coin, exp);
			acceptButton.gameObject.SetActive(false);
			// A factory reward moves the quest to state 2, otherwise to 1; player and item data
			// are saved before the panel closes.
			if (quest.RewardFactory.CompareTo ("UNDEFINED") != 0) {
				stringBuilder.Length = 0;
				stringBuilder.Append(DataManager.Instance.GetTranslation (quest.RewardFactory));
				stringBuilder.Append(DataManager.Instance.GetTranslation("BuyFactory"));
				GameManager.Instance.ShowMessage (stringBuilder.ToString());
				PlayerPrefs.SetInt (quest.Quester, 2);
			} else {
				PlayerPrefs.SetInt (quest.Quester, 1);
			}
			DataManager.Instance.SavePlayerData ();
			DataManager.Instance.SaveItemData ();
			OnBackButtonClick ();
		} else if (questState == 2) {
			// The panel closes before the factory is recorded on playerData and its panel opened.
			OnBackButtonClick ();
			DataManager.Instance.playerData.factory = quest.RewardFactory;
			GameManager.Instance.OpenFactoryPanel();
		}
	}

	/// <summary>
	/// GiveMineral deducts Condition items of Object only when enough are held; GiveCoin spends
	/// Condition coins; other types take nothing.
	/// </summary>
	private void CompleteQuest(){
		if (quest.Type.CompareTo ("GiveMineral") == 0) {
			ItemData itemData = DataManager.Instance.GetItemData (quest.Object);
			if (itemData.amount >= quest.Condition) {
				GameManager.Instance.UseItem (itemData, quest.Condition);
			}
		} else if (quest.Type.CompareTo ("GiveCoin") == 0) {
			GameManager.Instance.UseCoin (quest.Condition);
		}
	}

	/// <summary>
	/// ClearMine compares the count saved under "unlocked" plus Object with the city's maximum
	/// floors: with 10 floors, 10 unlocked passes and 9 fails. Unknown types return false.
	/// </summary>
	private bool IsQuestSatisfied(){
		if (quest.Type.CompareTo ("GiveMineral") == 0) {
			ItemData itemData = DataManager.Instance.GetItemData (quest.Object);
			if (itemData.amount >= quest.Condition) {
				return true;		
			}
		} else if (quest.Type.CompareTo ("GiveCoin") == 0) {
			if (DataManager.Instance.playerData.coin >= quest.Condition) {
				return true;
			}
		} else if (quest.Type.CompareTo ("ClearMine") == 0) {
			Gate gate = DataManager.Instance.GetAccessCity (quest.Object);
			int maxFloors = DataManager.Instance.GetMaxFloors (gate);
			string unlockKey = "unlocked" + quest.Object;
			int unlockedFloors = PlayerPrefs.GetInt(unlockKey,0);
			if(maxFloors <= unlockedFloors){
				return true;
			}
		}
		return false;
	}

}
