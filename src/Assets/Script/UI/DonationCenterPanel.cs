/*
 * A donation screen where coins are given in blocks of 100,000,000 toward a running total, stored
 * as a string under the DonationCenter PlayerPrefs key. The panel holds three views: the center
 * view with the total, a reward list built once in Start from the first donate sheet, and a donate
 * dialog driven by a slider. Confirming a donation deducts coins and raises the total, which
 * DonateRewardSlot reads to unlock rewards. The ranking button reports the total as a leaderboard
 * score after sign-in.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class DonationCenterPanel : MonoBehaviour 
{
	public CanvasGroup	canvasGroup;

	[Header("CenterPanel")]
	public GameObject	centerPanel;
	public Text			totalDonateText;

	[Header("RewardPanel")]
	public GameObject				rewardPanel;
	public DonateRewardSlot			rewardSlotPrefab;
	public RectTransform			scrollViewTransform;

	[Header("DonatePanel")]
    public GameObject				dialogPanel;
    public Text						donateText;
    public Text						amountText;
	public Text						maxText;
	public Slider					exchangeSlider;
	public Button					confirmButton;
	public Button					cancelButton;
	
	private DonateRewardSlot	clickedSlot;
	
    private string rankingBoardId = "YOUR_LEADERBOARD_ID";		//기부 리더보드
	
	private void Start()
	{
		// Hidden at start; ShowDonationCenter makes it visible.
		canvasGroup.alpha	= 0;
		canvasGroup.blocksRaycasts	= false;
		
        LoadDonateRewardList();
	}
	
	public void ShowDonationCenter()
	{
		if(HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.HideBannerView();
		}

		canvasGroup.alpha	= 1;
		canvasGroup.blocksRaycasts	= true;
		
		centerPanel.SetActive(true);
		rewardPanel.SetActive(false);
		dialogPanel.SetActive(false);
		
		long totalDonate = 0;
		// A total that fails to parse is shown as $0.
		if(long.TryParse(PlayerPrefs.GetString("DonationCenter","0"), out totalDonate) == false)
		{
			totalDonate = 0;
		}
		totalDonateText.text	= "$"+ Services.GetCommaString(totalDonate);
	}

	public void OnDonateButtonClick()
	{
		ShowExchanger();
	}

	private void LoadDonateRewardList()
    {
        int count = DataManager.Instance.sheetDonate.sheets[0].list.Count;
        
        for (int i = 0; i < count; i++)
        {
            AddSlot(i);
        }

        ResizeScrollViewer(count);
    }
    
    private void AddSlot(int idx)
    {
        DataSheetDonate.Param donate = DataManager.Instance.sheetDonate.sheets[0].list[idx];
		DonateRewardSlot slot = Instantiate(rewardSlotPrefab,scrollViewTransform);
		// All slots share one listener, which finds the clicked slot at click time from the
		// EventSystem's selected object.
		slot.slotButton.onClick.AddListener(OnSlotClickEventListener);
		slot.SetDonateSlotAttr(donate);
    }
    
    private void OnSlotClickEventListener()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		GameObject go = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		if (go)
		{
			clickedSlot = go.GetComponent<DonateRewardSlot>();
			// Only a READY row grants its reward here.
			if(clickedSlot.state == DonateReward.READY)
			{
				clickedSlot.GetReward();
			}
		}
	}
    
	private void ResizeScrollViewer(int child)
	{
		// For example, 4 slots give 4*150 + 3*5 = 615; 3 slots give 460, which is raised to the
		// 580 minimum.
		int height = child * 150 + (child - 1) * 5;
		if (height < 580)
		{
			height = 580;
		}
		scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
	}
	
	private void RefreshDonateRewardList()
	{
		int count = DataManager.Instance.sheetDonate.sheets[0].list.Count;

		for (int i = 0; i < count; i++)
		{
			// Assumes child i is the slot LoadDonateRewardList built for sheet row i.
			DonateRewardSlot slot = scrollViewTransform.GetChild(i).GetComponent<DonateRewardSlot>();

			slot.RefreshSlot();
		}
	}
	
	public void OnRewardButtonClick()
	{
		RefreshDonateRewardList();
		centerPanel.SetActive(false);
		rewardPanel.SetActive(true);
		dialogPanel.SetActive(false);
	}
	
	public void OnExitButtonClick()
	{
		if(HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.ShowBannerView();
		}
		
		canvasGroup.alpha	= 0;
		canvasGroup.blocksRaycasts	= false;
	}
	
	private void Update()
	{
		// An alpha of 1 is taken to mean the panel is open.
		if (Input.GetKeyDown(KeyCode.Escape) && canvasGroup.alpha == 1)
        {
            OnExitButtonClick();
        }
	}
	
	public void OnRankingButtonClick()
	{
		// The leaderboard opens only if both authentication and the score report succeed.
		PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(AuthenticateHandler);
	}
	
    private void AuthenticateHandler(bool isSuccess)
    {
        if (isSuccess)
        {
            string strDonate = PlayerPrefs.GetString("DonationCenter","0");
			long longDonate = 0;
			if(long.TryParse(strDonate, out longDonate) == false)
			{
				longDonate = 0;
			}

			// The score reported is the whole donated total in coins.
			Social.ReportScore(longDonate, rankingBoardId, success =>
                               {
                                   if (success)
                                   {
                                       PlayGamesPlatform.Instance.ShowLeaderboardUI(rankingBoardId);
                                   }
                               });
        }
    }

	private void ShowExchanger()
	{
		dialogPanel.SetActive(true);

		// The slider maximum is the number of whole blocks the player can afford: 250,000,000
		// coins gives 2.
		int	maxValue	= (int)(DataManager.Instance.playerData.coin / 100000000.0);

		exchangeSlider.value		= 0;
		exchangeSlider.maxValue		= maxValue;
		donateText.text		        = "$0";
		amountText.text             = "0";
		maxText.text                = exchangeSlider.maxValue.ToString("N0");
		// Confirm starts disabled because the slider starts at 0; OnSliderMove enables it.
		confirmButton.interactable	= false;
	}

    public void OnConfirmButtonClick()
    {
		// With a value of 0 the dialog just closes without spending anything.
		if(exchangeSlider.value > 0)
		{
			string	myDonate	= PlayerPrefs.GetString("DonationCenter");
			long	totalDonate	= 0;
			if( long.TryParse(myDonate, out totalDonate) == false)
			{
				totalDonate = 0;
			}
			
			// A slider value of 2 spends 200,000,000 coins and adds the same amount to the total.
			long usingCoin	= (int)exchangeSlider.value*100000000L;
			GameManager.Instance.UseCoin(usingCoin);
			DataManager.Instance.SavePlayerData();
			
			totalDonate	+= (int)exchangeSlider.value*100000000L;
			PlayerPrefs.SetString("DonationCenter", totalDonate.ToString());

			totalDonateText.text = "$"+ Services.GetCommaString(totalDonate);
			PlayerPrefs.Save();
		}
      
		exchangeSlider.value		= 0;
		dialogPanel.SetActive(false);
		rewardPanel.SetActive(false);
		centerPanel.SetActive(true);
	}

    public void OnCancelButtonClick()
    {
		dialogPanel.SetActive(false);
		rewardPanel.SetActive(false);
		centerPanel.SetActive(true);
	}

    public void OnIncreaseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		// Steps up by one but never past maxValue.
		exchangeSlider.value = (exchangeSlider.value +1) <= exchangeSlider.maxValue ? (exchangeSlider.value+1):exchangeSlider.value;
		OnSliderMove();
    }

    public void OnDecreaseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		// Steps down by one but never below 0.
		exchangeSlider.value = (exchangeSlider.value -1) > 0 ? (exchangeSlider.value-1) : 0;
		OnSliderMove();
    }
	
	
	public void OnSliderMove()
	{
		// Shows the coin amount for the current number of blocks, e.g. 2 gives $200,000,000.
		donateText.text = "$"+Services.GetCommaString(((int)exchangeSlider.value *100000000L).ToString());
		amountText.text = exchangeSlider.value.ToString("N0");
		
		if(exchangeSlider.value>0)
		{
			confirmButton.interactable	= true;
		}
		else
		{
			confirmButton.interactable	= false;
		}
	}
	
}
