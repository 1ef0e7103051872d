/*
 * Drives a quantity dialog for crafting, melting, selling and buying items with coin. A Show
 * method resets the state and sets the slider maximum. OnSliderMove, also reached through the
 * increase and decrease buttons, turns the slider position into exchangeAmount and exchangePrice,
 * and it enables confirm only for a positive amount. Confirm swaps the information panel for the
 * progress panel and starts OnExchanging. OnExchanging animates the bar, applies the coin and item
 * changes for the current mode and then raises OnConfirmButtonEvent. Cancel stops that coroutine
 * and raises OnCancelButtonEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ViewerExchange : MonoBehaviour
{
	public Text titleText;
	public Text amountText;
	public Text priceText;
	public Text maxText;
	public Slider exchangeSlider;
	public Button confirmButton;

	public GameObject information;
	public GameObject progress;
	public Text progressingText;
	public Image progressBar;
	public event System.Action OnConfirmButtonEvent;
	public event System.Action OnCancelButtonEvent;

	private ExchangeMode exchangeMode;
	private int exchangeAmount;
	/// <summary>
	/// Total coin cost of exchangeAmount items or, in SELL mode, the coin earned for them.
	/// </summary>
	private double exchangePrice;
	private ItemData itemData;

	/// <summary>
	/// Stock count and unit price passed to ShowMineralExchanger; only the BUY_MINERAL mode reads
	/// them.
	/// </summary>
	private int stockQuanity;
	private int stockPrice;

	/// <summary>
	/// Per-output totals gathered during a melt, indexed by position in itemData.OutMinerals; the
	/// array has five slots.
	/// </summary>
	private int[] meltingRewards = new int[5];

	public void ShowExchanger(ItemData data, ExchangeMode mode)
	{
		information.SetActive(true);
		progress.SetActive(false);

		itemData = data;
		exchangeMode = mode;

		exchangeAmount = 0;
		exchangePrice = 0.0;

		// Item and mode are stored before this because GetExchangeAmount reads them to set the
		// maximum.
		exchangeSlider.value = 0;
		exchangeSlider.maxValue = GetExchangeAmount();

		titleText.text = GetTitle();
		amountText.text = exchangeAmount.ToString();
		maxText.text = exchangeSlider.maxValue.ToString("N0");
		priceText.text = Services.GetCommaString(exchangePrice);
		confirmButton.interactable = false;
	}

	public void ShowMineralExchanger(ItemData item, int quanity, int price)
    {
		information.SetActive(true);
		progress.SetActive(false);

		itemData = item;
		stockQuanity = quanity;
		stockPrice = price;

		exchangeMode = ExchangeMode.BUY_MINERAL;

		exchangeAmount = 0;
		exchangePrice = 0.0;

		exchangeSlider.value = 0;
		// The stock count alone bounds the slider here; the coin limit is applied on each move in
		// OnSliderMove.
		exchangeSlider.maxValue = stockQuanity;

		titleText.text = DataManager.Instance.GetTranslation(itemData.name);
		amountText.text = exchangeAmount.ToString();
		maxText.text = exchangeSlider.maxValue.ToString("N0");
		priceText.text = Services.GetCommaString(exchangePrice);
		confirmButton.interactable = false;
	}

	private string GetTitle()
	{
		switch (exchangeMode)
		{
			case ExchangeMode.CRAFT: return itemData.itemAlias;
			case ExchangeMode.MELT: return itemData.itemAlias;
			case ExchangeMode.SELL: return itemData.itemAlias;
			case ExchangeMode.BUY: return itemData.itemAlias;
		}
		// BUY_MINERAL and any other mode get an empty title; ShowMineralExchanger sets its own
		// title instead.
		return string.Empty;
	}
	public void OnIncreaseButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		// Steps up by one but never past maxValue; OnSliderMove is called by hand so the amount
		// and price labels follow.
		exchangeSlider.value = (exchangeSlider.value + 1) <= exchangeSlider.maxValue ? exchangeSlider.value + 1 : exchangeSlider.value;

		OnSliderMove();
	}
	public void OnDecreaseButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		// Steps down by one, clamping at zero.
		exchangeSlider.value = (exchangeSlider.value - 1) > 0 ? exchangeSlider.value - 1 : 0;

		OnSliderMove();
	}
	public void OnSliderMove()
	{
		// Except for SELL, each case updates amount and price only while the cost fits the
		// player's coin; a position that costs too much leaves the last affordable amount and
		// price in place. Example: slider 3 with craftPrice 250 gives 750, accepted only if coin
		// is at least 750.
		switch (exchangeMode)
		{
			case ExchangeMode.CRAFT:
				double craftPrice = (int)exchangeSlider.value * itemData.craftPrice;
				if (craftPrice <= DataManager.Instance.playerData.coin)
				{
					exchangeAmount = (int)exchangeSlider.value;
					exchangePrice = craftPrice;
					amountText.text = Services.GetCommaString(exchangeAmount);
					priceText.text = "$" + Services.GetCommaString(exchangePrice);
				}
				break;
			case ExchangeMode.MELT:
				double meltPrice = (int)exchangeSlider.value * itemData.meltingPrice;
				if (meltPrice <= DataManager.Instance.playerData.coin)
				{
					exchangeAmount = (int)exchangeSlider.value;
					exchangePrice = meltPrice;
					amountText.text = Services.GetCommaString(exchangeAmount);
					priceText.text = "$" + Services.GetCommaString(exchangePrice);
				}
				break;
			case ExchangeMode.SELL:

				// Selling earns coin, so no coin limit applies; the slider maximum is the only
				// bound.
				exchangeAmount = (int)exchangeSlider.value;
				exchangePrice = (double)exchangeAmount * itemData.price;
				amountText.text = Services.GetCommaString(exchangeAmount);
				priceText.text = "$" + Services.GetCommaString(exchangePrice);
				break;
			case ExchangeMode.BUY:
				double tradePrice = (int)exchangeSlider.value * itemData.price;

				if (tradePrice <= DataManager.Instance.playerData.coin)
				{
					exchangeAmount = (int)exchangeSlider.value;
					exchangePrice = tradePrice;
					amountText.text = Services.GetCommaString(exchangeAmount);
					priceText.text = "$" + Services.GetCommaString(exchangePrice);
				}
				break;
			case ExchangeMode.BUY_MINERAL:
				double mineralPrice = (int)exchangeSlider.value * stockPrice;

				if (mineralPrice <= DataManager.Instance.playerData.coin)
				{
					exchangeAmount = (int)exchangeSlider.value;
					exchangePrice = mineralPrice;
					amountText.text = Services.GetCommaString(exchangeAmount);
					priceText.text = "$" + Services.GetCommaString(exchangePrice);
				}
				break;
		}
		// Confirm follows the stored amount, not the slider, so it stays enabled at the last
		// affordable amount.
		if (exchangeAmount > 0)
		{
			confirmButton.interactable = true;
		}
		else
		{
			confirmButton.interactable = false;
		}
	}
	public void OnConfirmButtonClick()
	{
		information.SetActive(false);
		progress.SetActive(true);
		// Started by name so that StopCoroutine with the same string in OnCancelButtonClick can
		// stop it.
		StartCoroutine("OnExchanging");
	}
	private IEnumerator OnExchanging()
	{
		int loop = 0;
		// Runs 101 steps, 0 through 100, waiting 0.01 s each, so the bar fills from 0 to 1 over
		// about a second before any effect is applied.
		while(loop <= 100)
		{
			progressingText.text = loop.ToString();
			progressBar.fillAmount = loop / 100f;
			loop++;
			yield return new WaitForSeconds(0.01f);
		}

		// 효과 구현
		switch (exchangeMode)
		{
			case ExchangeMode.CRAFT:
				SoundManager.Instance.EfxEnviroment(EnviromentClip.CRAFT_MINERAL);
				// Crafting pays the cost and adds the crafted items, then removes each input
				// mineral times the count; 2 per item for 3 items removes 6.
				GameManager.Instance.UseCoin(exchangePrice);
				GameManager.Instance.GainItem(itemData, exchangeAmount);
				for(int i=0; i<itemData.InMinerals.Count; ++i)
				{
					GameManager.Instance.UseItem(DataManager.Instance.GetItemData(itemData.InMinerals[i].mineralName), itemData.InMinerals[i].amount * exchangeAmount);
				}
				break;
			case ExchangeMode.MELT:
				SoundManager.Instance.EfxEnviroment(EnviromentClip.MELTING_MINERAL);
				GameManager.Instance.UseCoin(exchangePrice);
				GameManager.Instance.UseItem(itemData, exchangeAmount);
				for (int i = 0; i < itemData.OutMinerals.Count; ++i)
				{
					// Clears totals left from any earlier melt.
					meltingRewards[i] = 0;
				}
				for (int loot = 0; loot < exchangeAmount; ++loot)
                {
					for(int k=0; k < itemData.OutMinerals.Count; ++k)
                    {
						// Random.Range with integers returns 0 to 99, so chance acts as a
						// percentage: 100 always succeeds and 0 never does. Each melted unit rolls
						// once per output.
						int rand = UnityEngine.Random.Range(0, 100);
						if(itemData.OutMinerals[k].chance > rand)
                        {
							meltingRewards[k] += itemData.OutMinerals[k].reward;
                        }
					}
				}
				for (int reward = 0; reward < itemData.OutMinerals.Count; ++reward)
				{
					// Only outputs that won at least once are granted.
					if (meltingRewards[reward] > 0)
					{
						GameManager.Instance.GainItem(DataManager.Instance.GetItemData(itemData.OutMinerals[reward].itemName), meltingRewards[reward]);
					}
				}
				break;
			case ExchangeMode.SELL:
				SoundManager.Instance.EfxEnviroment(EnviromentClip.SELL_MINERAL);
				// Sale proceeds go through GainCoinExp with 0 as its second argument, then the
				// sold items are removed.
				GameManager.Instance.GainCoinExp(exchangePrice, 0);
				GameManager.Instance.UseItem(itemData, exchangeAmount);
				break;
			case ExchangeMode.BUY:
				SoundManager.Instance.EfxEnviroment(EnviromentClip.SELL_MINERAL);
				GameManager.Instance.UseCoin(exchangePrice);
				GameManager.Instance.GainItem(itemData, exchangeAmount);
				break;
			case ExchangeMode.BUY_MINERAL:
				SoundManager.Instance.EfxEnviroment(EnviromentClip.SELL_MINERAL);
				GameManager.Instance.UseCoin(exchangePrice);
				GameManager.Instance.GainItem(itemData, exchangeAmount);
				break;
		}

		// 리턴
		if (OnConfirmButtonEvent != null)
		{
			OnConfirmButtonEvent();
		}
		StopCoroutine("OnExchanging");
    }
    /// <summary>
    /// Stops any running exchange before its effects run; the dialog hides and notifies only when a
    /// handler is subscribed, and the handlers are not cleared.
    /// </summary>
    public void OnCancelButtonClick()
	{
		StopCoroutine("OnExchanging");
		if (OnCancelButtonEvent != null)
		{
			gameObject.SetActive(false);
			OnCancelButtonEvent();
		}
	}
    /// <summary>
    /// Returns the slider maximum for the modes reached through ShowExchanger; any other mode gets
    /// 0.
    /// </summary>
    private float GetExchangeAmount()
    {
        switch (exchangeMode)
        {
			case ExchangeMode.CRAFT:									// 크래프트는 소지한 광물에 최대치가 결정된다
				return GetExchangeCraftItems();
            case ExchangeMode.MELT:										// 제련은 소지한 광물과 돈에 의해 수량이 최대치가 결정된다
				// Affordable count truncated by the long cast, then capped at the owned amount.
				// Coin 1000 and meltingPrice 300 give 3, which drops to 2 if only 2 are owned.
				float meltableAmount = (long)(DataManager.Instance.playerData.coin / itemData.meltingPrice);
				meltableAmount = meltableAmount > itemData.amount ? itemData.amount : meltableAmount;
				return meltableAmount;
            case ExchangeMode.SELL:										// 판매는 광물의 수량에 의해 수량이 최대치가 결정된다
                return itemData.amount;
            case ExchangeMode.BUY:										// 거래소 최대치는 보유금액이다
                // Buying is bounded only by coin divided by unit price.
                return (float)(DataManager.Instance.playerData.coin / itemData.price);
        }
        return 0;
    }
	/// <summary>
	/// Counts upward while every input mineral still covers one more item, stopping at the
	/// affordable count. Example: coin 900 and craftPrice 300 allow 3 tries; an input needing 2 per
	/// item with 5 owned passes at 2 and 4 but fails at 6, so the method returns 2.
	/// </summary>
	private float GetExchangeCraftItems()
    {
		int amount = 0;
		double loop = DataManager.Instance.playerData.coin / itemData.craftPrice;
		for (int i=0; i<loop; ++i)
        {
			for(int j=0; j<itemData.InMinerals.Count; ++j)
            {
				if ((itemData.InMinerals[j].amount * (amount + 1)) > DataManager.Instance.GetItemData(itemData.InMinerals[j].mineralName).amount)
				{
					return amount;
				}
            }
			amount++;
		}
		return amount;
	}
}
