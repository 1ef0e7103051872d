/*
 * One row in the donation reward list. SetDonateSlotAttr stores a DataSheetDonate.Param and fills
 * the labels. RefreshSlot compares the player's total donation, read from the DonationCenter
 * PlayerPrefs key, with the row's threshold to choose INCOMPLETE, READY or COMPLETE. GetReward
 * grants the reward and marks it claimed, which moves the row to COMPLETE.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonateRewardSlot : MonoBehaviour
{
	public Text donateText;
	public Text rewardText;
	public Text statusText;
	public DonateReward state;

	public Button slotButton;
	
	private DataSheetDonate.Param donate;
	
	public void SetDonateSlotAttr(DataSheetDonate.Param param)
	{
		donate = param;

		// Donate counts units of 100,000,000, so a Donate of 3 is shown as $300,000,000.
		donateText.text = "$" + Services.GetCommaString(donate.Donate * 100000000.0);

		string	rewardTitle	= DataManager.Instance.GetItemData(donate.Reward).itemAlias + " (" + donate.Amount.ToString() + ")";
		rewardText.text	= rewardTitle;

		RefreshSlot();
	}

	public void GetReward()
	{
		// Exp rewards go to player experience; any other reward name is looked up as an item, and
		// its new amount is written to PlayerPrefs under that name.
		if(donate.Reward.CompareTo("Exp")==0)
		{
			GameManager.Instance.GainExp(donate.Amount);
			DataManager.Instance.SavePlayerData();
		}
		else
		{
			GameManager.Instance.GainItem(DataManager.Instance.GetItemData(donate.Reward),donate.Amount);
			PlayerPrefs.SetInt(donate.Reward,DataManager.Instance.GetItemData(donate.Reward).amount);
		}
		// The claim flag is keyed by the threshold value, e.g. MyDonate3.
		PlayerPrefs.SetInt("MyDonate" + donate.Donate.ToString(),1);
		PlayerPrefs.Save();
		RefreshSlot();
	}
	
	public void RefreshSlot()
	{
		string strDonate = PlayerPrefs.GetString("DonationCenter","0");
		long longDonate = 0;
		// A stored total that cannot be parsed counts as 0, which leaves every row INCOMPLETE.
		if(long.TryParse(strDonate, out longDonate) == false)
		{
			longDonate = 0;
		}

		if(longDonate >= donate.Donate*100000000.0)
		{
			int	myDonate	= PlayerPrefs.GetInt("MyDonate" + donate.Donate.ToString(),0);
			if(myDonate==0)
			{
				state				= DonateReward.READY;
				statusText.color	= new Color(0,0.8f,0,1);
				statusText.text		= DataManager.Instance.GetTranslation("RewardReady");//"수령가능";
				slotButton.interactable	= true;
			}
			else
			{
				state				= DonateReward.COMPLETE;
				statusText.color	= new Color(0,0,0.8f,1);
				statusText.text		= DataManager.Instance.GetTranslation("Completed");//"완료";
				slotButton.interactable	= false;
			}
		}
		else
		{
			state				= DonateReward.INCOMPLETE;
			statusText.color	= new Color(0.8f,0.8f,0.8f,1);
			statusText.text		= DataManager.Instance.GetTranslation("Incompleted");//"미완료";
			slotButton.interactable	= false;
		}
	}
}
