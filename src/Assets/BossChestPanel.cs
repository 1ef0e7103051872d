/*
 * Shows the boss reward screen, where three chest buttons hide up to three rewards taken from the
 * enemy's Reward3 to Reward5 entries. The rewards are shuffled so each button maps to a random
 * reward slot. The first chest opened grants its item or shows a bomb, then offers an extra-chance
 * button. A finished Unity Ads video re-enables the unopened chests for one more pick; any other
 * result hands off to AdmobManager's extra-chance video. ShowBossCheast fills rewards and chests,
 * so it must run before any chest click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class BossChestPanel : MonoBehaviour {

	public Sprite chestBox, chestBomb;
	public Button chestButton1, chestButton2, chestButton3;
	public Image chestImage1, chestImage2, chestImage3;
	public Text chestAmount1, chestAmount2, chestAmount3;

	private bool chestOpen1, chestOpen2, chestOpen3;
	/// <summary>
	/// Cleared by the first chest opened, so the extra chance is offered once per ShowBossCheast.
	/// </summary>
	private bool isExtraChanceAvaliable = true;

	public GameObject extraChanceButton;
	public Animator anim;

	private List<int> rewardSlots = new List<int>();

	/// <summary>
	/// chests[i] holds the reward index behind button i+1.
	/// </summary>
	private List<int> chests = new List<int>();
	private List<RewardItem> rewards = new List<RewardItem>();

	//보스몬스터 상자 보상 표시창
	public void ShowBossCheast(DataSheetEnemy.Param enemy) {
		GameManager.isUIOpen = true;

		if(HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.HideBannerView();
		}

		isExtraChanceAvaliable = true;
		extraChanceButton.SetActive(false);//추가 상자 열기 초기화

		chestOpen1 = false;
		chestOpen2 = false;
		chestOpen3 = false;
		chestAmount1.text = string.Empty;
		chestAmount2.text = string.Empty;
		chestAmount3.text = string.Empty;

		chestImage1.sprite = chestBox;
		chestImage2.sprite = chestBox;
		chestImage3.sprite = chestBox;

		chestButton1.interactable = true;
		chestButton2.interactable = true;
		chestButton3.interactable = true;

		rewards.Clear();
		// Rewards are read in order, and reading stops at the first UNDEFINED entry, so a gap
		// hides any later reward. Fewer than three rewards leaves some chests empty.
		if(enemy.Reward3.CompareTo("UNDEFINED") != 0) {
			rewards.Add(Services.GetRewardItem(enemy.Reward3));
			if(enemy.Reward4.CompareTo("UNDEFINED") != 0) {
				rewards.Add(Services.GetRewardItem(enemy.Reward4));
				if(enemy.Reward5.CompareTo("UNDEFINED") != 0) {
					rewards.Add(Services.GetRewardItem(enemy.Reward5));
				}
			}
		}

		//화물박스 랜덤 추첨
		rewardSlots.Clear();
		rewardSlots.Add(0);
		rewardSlots.Add(1);
		rewardSlots.Add(2);

		chests.Clear();
		// Draws without replacement from 0, 1 and 2, which gives a random ordering. For example,
		// picks at positions 2, 0 and 0 yield chests [2,0,1].
		for(int i=0;i<3;i++) {
			int random = Random.Range(0, rewardSlots.Count);
			chests.Add(rewardSlots[random]);
			rewardSlots.RemoveAt(random);
		}
		anim.SetTrigger("FadeIn");
	}

	public void OnCloseBossChest() {
		GameManager.isUIOpen = false;

		if(HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.ShowBannerView();
		}

		gameObject.SetActive(false);
		anim.SetTrigger("FadeOut");
	}

	public void OnExtraChanceButtonClick() {
		OnEventExtraChance();
		extraChanceButton.SetActive(false);
	}

	#region CHEST_OPEN
	public void OnChest1ButtonClick() {
		chestOpen1 = true;
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;

		int index = chests[0];
		// An index past the reward list means an empty chest. With two rewards and chests [2,0,1],
		// chest 1 shows the bomb.
		if(index < rewards.Count) {
			ItemData item = DataManager.Instance.GetItemData(rewards[index].itemName);
        	chestImage1.sprite = item.image;
        	chestAmount1.text = rewards[index].reward.ToString();
			
			GameManager.Instance.GainItem(item, rewards[index].reward);
		} else {
			chestImage1.sprite = chestBomb;
			chestAmount1.text = DataManager.Instance.GetTranslation("BossChestEmpty");
		}

		ToggleExtraChance();
	}

	private void ToggleExtraChance() {
		// The first call offers the extra chance; the next call, made by the second chest opened,
		// hides the button again.
		if(isExtraChanceAvaliable) {
			isExtraChanceAvaliable = false;
			extraChanceButton.SetActive(true);
		} else {
			extraChanceButton.SetActive(false);
		}
	}

	public void OnChest2ButtonClick() {
		chestOpen2 = true;
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;

		int index = chests[1];
		if(index < rewards.Count) {
			ItemData item = DataManager.Instance.GetItemData(rewards[index].itemName);
        	chestImage2.sprite = item.image;
        	chestAmount2.text = rewards[index].reward.ToString();

			GameManager.Instance.GainItem(item, rewards[index].reward);
		} else {
			chestImage2.sprite = chestBomb;
			chestAmount2.text = DataManager.Instance.GetTranslation("BossChestEmpty");
		}
		ToggleExtraChance();
	}

	public void OnChest3ButtonClick() {
		chestOpen3 = true;
		chestButton1.interactable = false;
		chestButton2.interactable = false;
		chestButton3.interactable = false;

		int index = chests[2];
		if(index < rewards.Count) {
			ItemData item = DataManager.Instance.GetItemData(rewards[index].itemName);
        	chestImage3.sprite = item.image;
        	chestAmount3.text = rewards[index].reward.ToString();

			GameManager.Instance.GainItem(item, rewards[index].reward);
		} else {
			chestImage3.sprite = chestBomb;
			chestAmount3.text = DataManager.Instance.GetTranslation("BossChestEmpty");
		}

		ToggleExtraChance();
	}
	#endregion

	public void ExtraChanceReady() {
		// Only chests not yet opened become clickable again.
		if(!chestOpen1) chestButton1.interactable = true;
		if(!chestOpen2) chestButton2.interactable = true;
		if(!chestOpen3) chestButton3.interactable = true;
	}

    public void OnEventExtraChance() {
        ShowOptions option = new ShowOptions();
        option.resultCallback = HandleExtraChance;
        // HandleExtraChance receives the ad result, and only Finished grants the extra pick.
        Advertisement.Show("bossExtraChest", option);
    }

    private void HandleExtraChance(ShowResult result) {
        if(result == ShowResult.Finished) {
            ExtraChanceReady();
        } else {
        	AdmobManager.instance.ShowExtraChanceVideo();
        }
    }
}
