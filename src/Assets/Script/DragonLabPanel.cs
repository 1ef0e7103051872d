/*
 * UI for the dragon: building it from a fixed list of materials, then paying coins for random
 * level-ups. Start pauses the game, redirects GameManager's message holder into this scene and
 * shows the panel. ShowDragonCraft shows the crafting view while dragonData.hasDragon is 0 and the
 * upgrade view otherwise. Crafting runs OnCraftButtonClick, then the confirm panel,
 * OnAcceptCraftButtonClick and CraftDragon; enchanting runs OnCraftButtonClick, OnEnchanting,
 * EnchantSuccess or EnchantFail, then OnEnchantResultButtonClick. OnExitButtonClick undoes Start's
 * setup and unloads the UIDragonPanel scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DragonLabPanel : MonoBehaviour
{
	public CanvasGroup	canvasGroup;
	public GameObject	slotMineralPrefab;
	public RectTransform	scrollViewTransform;

	public Text		coinAmountText;

	public Button	craftButton;
	public Text		craftText;
	public Image	craftImage;
	public Color	enableColor;
	public Color	disableColor;

	public GameObject scrollViewPanel;
	public GameObject craftPanel;

    #region DRAGON_STATUS
    [Header("UpgradePanel")]
	public GameObject	upgradePanel;
    public Text		levelText;
    public Text		powerText;
    public Text		rateText;
    public Text		rangeText;

    public Text     priceText;
    #endregion

    #region DRAGON_ENCHANT
    [Header("Progressing")]
	public GameObject enchantPanel;
    public Text progressingText;
    public Image progressBar;

    [Header("Result")]
	public GameObject resultPanel;
    public Text resultText;
    public GameObject successImage;
    public GameObject failImage;
    #endregion

    /// <summary>
    /// Each entry names an item with a required count; Services.GetInMineral turns it into
    /// mineralName and amount.
    /// </summary>
    private List<string> materials = new List<string>();

	/// <summary>
	/// Set by RefreshList once every material is covered; checked when the craft is confirmed.
	/// </summary>
	private bool	isReadyToCraft = false;

	private Transform textHolder;

	private void Start()
	{
		// Messages shown while this scene is open are parented here; OnExitButtonClick hands them
		// back to GameManager.originMsgHolder.
		GameObject	holder	= new GameObject("TextHolder");
		holder.transform.SetParent(this.transform);
		textHolder	= holder.transform;
		
		GameManager.Instance.messageHolder	= textHolder;
		GameManager.isSceneOpen	= true;
		// Pausing also stops the Dragon's attack loop, which checks GameManager.isPaused.
		GameManager.isPaused	= true;

		enchantPanel.SetActive(false);
        resultPanel.SetActive(false);

        // Kept invisible and unclickable until ShowDragonCraft has filled in the view.
        canvasGroup.alpha	= 0;
        canvasGroup.blocksRaycasts	= false;

		materials.Clear();
		materials.Add("GemDragonFoot 1");
		materials.Add("GemRedRing 1");
        materials.Add("DoctoralDegree 1");
        materials.Add("GemHorseRideTicket 1");
		materials.Add("DinoDNA 300");
		materials.Add("MarsBone 500");
		materials.Add("Leather 500");
		materials.Add("Gold 500");
		materials.Add("FrozenMeat 500");

		coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
		ShowDragonCraft();
	}

	public void ShowDragonCraft()
	{
		// The banner ad is hidden while the panel is open and shown again in OnExitButtonClick.
		if(HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.HideBannerView();
		}
		
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
		
		// With hasDragon at 0 the material list is shown, otherwise the upgrade stats; the same
		// craftButton serves both views with its label switched.
		if(DataManager.Instance.dragonData.hasDragon == 0)
		{
			craftText.text              = DataManager.Instance.GetTranslation("Craft");//"제작";
            craftPanel.SetActive(false);
			
			scrollViewPanel.SetActive(true);
			upgradePanel.SetActive(false);
			enchantPanel.SetActive(false);

			RefreshList();
		}
		else
		{
			craftText.text              = DataManager.Instance.GetTranslation("PetEnchant"); //"강화";
			craftPanel.SetActive(false);

			scrollViewPanel.SetActive(false);
			upgradePanel.SetActive(true);
			enchantPanel.SetActive(false);
			
			RefreshDragonStat();
		}

        canvasGroup.alpha	= 1;
        canvasGroup.blocksRaycasts	= true;
	}
	
	//뒤로가기 클리어, 씬 숨기기
    public void OnExitButtonClick()
    {
		canvasGroup.alpha	= 0;
		canvasGroup.blocksRaycasts	= false;
		
		if(HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.ShowBannerView();
		}

		// Walks backwards because reparenting a child removes it from textHolder, which would
		// shift the forward indices.
		for(int count = textHolder.childCount-1; count >= 0; count--)
		{
			textHolder.GetChild(count).transform.SetParent(GameManager.Instance.originMsgHolder);
		}

		// Resuming the game and clearing isSceneOpen mirror the flags set in Start.
		GameManager.isPaused	= false;
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("UIDragonPanel");
		GameManager.isSceneOpen = false;
	}
	
	private void RefreshList()
	{
		// Counts the materials whose held amount (item.amount) meets the required amount
		// (mineral.amount).
		int count = 0;
		for(int i = 0;i<materials.Count;i++)
		{
			InMineral mineral = Services.GetInMineral(materials[i]);
			
			if(mineral != null)
			{
				ItemData item = DataManager.Instance.GetItemData(mineral.mineralName);
				
				if(item != null)
				{
					if(mineral.amount <= item.amount)
					{
						count++;
					}

					// Slot children are reused by index and created only when missing, so
					// refreshing does not duplicate slots.
					if(i < scrollViewTransform.childCount)
					{
						GameObject go = scrollViewTransform.GetChild(i).gameObject;
						go.GetComponent<SlotAssemble>().SetAttribute(item, mineral.amount);
					}
					else
					{
						GameObject go = Instantiate(slotMineralPrefab, scrollViewTransform);
						go.GetComponent<SlotAssemble>().SetAttribute(item, mineral.amount);
					}
				}
			}
		}
		
		// Crafting unlocks only when every listed requirement is met; one short material keeps the
		// button disabled.
		if(count >= materials.Count)
		{
			isReadyToCraft = true;
		}

		if(isReadyToCraft)
		{
			craftButton.interactable	= true;
			craftImage.color	= enableColor;
		}
		else
		{
			craftButton.interactable	= false;
			craftImage.color	= disableColor;
		}
	}
	
	private void ResizingScrollViewer(int childCount)
	{
		scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
		
		scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 3;
		int scrollGrow = childCount / 2;
		int height = scrollGrow * 600 + (scrollGrow - 1) * 20;
		if (height < 1920)
		{
			height = 1920;
		}

		scrollViewTransform.sizeDelta = new Vector2(height, scrollViewTransform.sizeDelta.y);
	}

	public void OnCraftButtonClick()
	{
		if(DataManager.Instance.dragonData.hasDragon == 0)
		{
			// Without a dragon the button only opens the confirm panel; materials are spent later
			// in CraftDragon.
			craftPanel.SetActive(true);
		}
		else
		{
			// 드래곤 강화비용 = 드래곤레벨 * 500만
			long enchantMoney = DataManager.Instance.dragonData.level * 5000000;
			// Cost example: level 3 costs 15,000,000 coins. A player who cannot pay gets no
			// response, and coins are deducted and saved before the roll, so a failed enchant
			// still costs the price.
			if(DataManager.Instance.playerData.coin >= enchantMoney)
			{
				GameManager.Instance.UseCoin(enchantMoney);
				coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
				DataManager.Instance.SavePlayerData();

				StartCoroutine("OnEnchanting");
			}
		}
	}

	public void OnAcceptCraftButtonClick()
	{
		craftPanel.SetActive(false);

		if(isReadyToCraft)
		{
			CraftDragon();
		}
		else
		{
			GameManager.Instance.ShowTranslationMessage("NotEnoughMaterials");
		}
	}
	
	private void CraftDragon()
	{
		for(int i = 0;i<materials.Count;i++)
		{
			InMineral mineral = Services.GetInMineral(materials[i]);
			if(mineral != null)
			{
				ItemData item = DataManager.Instance.GetItemData(mineral.mineralName);
				if(item != null)
				{
					// Removes each required amount through GameManager.UseItem.
					GameManager.Instance.UseItem(item, mineral.amount);
				}
			}
		}
		
		// Ownership is stored both in dragonData and under the DragonOwn PlayerPrefs key;
		// ShowDragonCraft then switches to the upgrade view.
		DataManager.Instance.dragonData.hasDragon = 1;
		PlayerPrefs.SetInt("DragonOwn", 1);
		PlayerPrefs.Save();

		ShowDragonCraft();
		HudManager.Instance.SetDragon(true);
	}

	public void OnCancelCraftButtonClick()
	{
        craftPanel.SetActive(false);
	}
	

	
	private void Update()
	{
	    // Escape first closes the craft confirmation; otherwise it exits only when no enchant is
	    // running or its result is showing, so the progress animation cannot be skipped.
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
	        if (craftPanel.activeSelf)
	        {
	            craftPanel.SetActive(false);
	        }
	        else if (!enchantPanel.activeSelf || resultPanel.activeSelf)
            {
                OnExitButtonClick();
            }
	    }
	}

    IEnumerator OnEnchanting()
    {
        enchantPanel.SetActive(true);
        int loop = 0;
        // 101 steps (0 to 100) with a 0.01 second wait each, so the bar takes at least about a
        // second.
        while (loop <= 100)
        {
            progressingText.text = loop.ToString();
            progressBar.fillAmount = loop / 100f;
            loop ++;
            yield return new WaitForSeconds(0.01f);
        }

        // Integer Random.Range returns 0 to 99, so values 0 to 30 succeed: 31 outcomes out of 100.
        if (Random.Range(0, 100) <= 30 )
        {
            EnchantSuccess();
        }
        else
        {
            EnchantFail();
        }
    }

    public void OnEnchantResultButtonClick()
    {
        // Redraws the stats so a successful enchant shows its new level once the result closes.
        RefreshDragonStat();

        resultPanel.SetActive(false);
        enchantPanel.SetActive(false);
    }

    void EnchantSuccess()
    {
        // Only the level is persisted here; power, rate and range shown by RefreshDragonStat are
        // read from dragonData.
        DataManager.Instance.dragonData.level +=1;
        PlayerPrefs.SetInt("DragonLevel", DataManager.Instance.dragonData.level);
        PlayerPrefs.Save();

        resultText.text = DataManager.Instance.GetTranslation("EnchantSuccess");//"강화에 성공했습니다.";
        resultPanel.SetActive(true);
        successImage.SetActive(true);
        failImage.SetActive(false);
    }

    void EnchantFail()
    {
        resultText.text = DataManager.Instance.GetTranslation("EnchantFail");//"강화에 실패했습니다";
        resultPanel.SetActive(true);
        successImage.SetActive(false);
        failImage.SetActive(true);
    }

	private void RefreshDragonStat()
	{
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        long enchantMoney = DataManager.Instance.dragonData.level * 5000000;

        priceText.text = "$"+Services.GetCommaString(enchantMoney);

        // Level 99 is the cap: stats are marked MAX, and the button is disabled below.
        if (DataManager.Instance.dragonData.level >= 99)
        {
            powerText.text = DataManager.Instance.dragonData.power.ToString() + " (MAX)";
            rateText.text = DataManager.Instance.dragonData.rate.ToString("N2")+ " (MAX)";
            rangeText.text = DataManager.Instance.dragonData.range.ToString("N2") + " m (MAX)";
        }
        else
        {
            powerText.text = DataManager.Instance.dragonData.power.ToString();
            rateText.text = DataManager.Instance.dragonData.rate.ToString("N2");
            rangeText.text = DataManager.Instance.dragonData.range.ToString("N2") + " m";
        }
        levelText.text = DataManager.Instance.dragonData.level.ToString();

        // The button is enabled only when the player can pay level * 5,000,000 and the cap is not
        // reached.
        if (DataManager.Instance.playerData.coin >= enchantMoney && DataManager.Instance.dragonData.level < 99)
        {
            craftButton.interactable = true;
            craftImage.color = enableColor;
        }
        else
        {
            craftButton.interactable = false;
            craftImage.color = disableColor;
        }
	}
}
