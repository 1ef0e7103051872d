/*
 * Previews recycling an item at a fixed 70 percent return and hands off to a RecycleExchanger.
 * Confirm opens the recycle panel, starts the exchanger for this item and hides this viewer. The
 * exchanger's cancel event, subscribed in Start, shows this viewer again.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerRecycle : MonoBehaviour
{
	public Text titleText;
	public Text rewardText;
	public Text priceText;
	public Text outMineralText;
	public Image image;
	public Button sellButton;
	public RecycleExchanger recycleExchanger;
	public GameObject recyclePanel;
	public event Action OnConfirmButtonEvent;
	private ItemData itemData;
	/// <summary>
	/// Return fraction used for the displayed rate, the price and the mineral counts.
	/// </summary>
	private float rewardPercent = 0.7f;
	private StringBuilder stringBuilder = new StringBuilder();

	private void Start()
	{
		recycleExchanger.OnCancelButtonEvent += OnRecycleCancelButtonClick;
	}
	public void ShowRecycler(ItemData data)
	{
		sellButton.interactable = true;
		itemData = data;
		rewardText.text = (rewardPercent * 100).ToString("N0") + "%";
		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("Recycle"));
		titleText.text = stringBuilder.ToString();
		priceText.text = Services.GetCommaString(itemData.price * rewardPercent);
		image.sprite = itemData.image;
		outMineralText.text = GetInMinerals(data);
	}
	private string GetInMinerals(ItemData data)
	{
		stringBuilder.Length = 0;
		for (int i = 0; i < data.InMinerals.Count; ++i)
		{
			stringBuilder.Append(DataManager.Instance.GetTranslation(data.InMinerals[i].mineralName));
			stringBuilder.Append("(");
			// Input amounts are scaled by the rate and rounded by N0, so 3 becomes 2.1 and shows
			// as 2.
			stringBuilder.Append((data.InMinerals[i].amount * rewardPercent).ToString("N0"));
			stringBuilder.Append(") ");

		}
		return stringBuilder.ToString();
	}

	public void OnRecycleConfirmButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		recyclePanel.SetActive(true);
		recycleExchanger.ShowExchanger(itemData);
		gameObject.SetActive(false);
	}
	public void StopRecycle()
	{
		// Forwards the stop request to the exchanger's cancel handler.
		recycleExchanger.OnCancelButtonClick();
	}
	public void OnRecycleCancelButtonClick()
	{
		gameObject.SetActive(true);
	}
}
