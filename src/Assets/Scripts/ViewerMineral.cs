/*
 * Shows a mineral with its name, image, owned count, a price and a text listing related minerals.
 * The Show methods differ in which price and list they use. Crafting lists input minerals, and the
 * other modes list possible outputs. Melting shows the melting price and enables accept only if
 * the player can pay it. The list builders share one StringBuilder and return its text.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerMineral : MonoBehaviour
{
	public Text alias;
	public Image image;
	public Text amount;
	public Text price;
	public Text requiredMinerals;
	public Button acceptButton;
	public event System.Action OnCancelButtonEvent;

	private StringBuilder stringBuilder = new StringBuilder();

	public void ShowMineral(ItemData data)
	{
		alias.text = data.itemAlias;
		image.sprite = data.image;
		amount.text = data.amount.ToString();
		price.text = Services.GetCommaString(data.price);
		requiredMinerals.text = GetOutMinerals(data);
	}
	/// <summary>
	/// Displays the same fields as ShowMineral.
	/// </summary>
	public void ShowSellMineral(ItemData data)
    {
		alias.text = data.itemAlias;
		image.sprite = data.image;
		amount.text = data.amount.ToString();
		price.text = Services.GetCommaString(data.price);
		requiredMinerals.text = GetOutMinerals(data);
	}
	public void ShowCraftMineral(ItemData data)
	{
		alias.text = data.itemAlias;
		image.sprite = data.image;
		amount.text = data.amount.ToString();
		price.text = Services.GetCommaString(data.price);
		requiredMinerals.text = GetInMinerals(data);
	}
	public void ShowMeltMineral(ItemData data)
    {
		alias.text = data.itemAlias;
		image.sprite = data.image;
		amount.text = data.amount.ToString();
		price.text = Services.GetCommaString(data.meltingPrice);
		requiredMinerals.text = GetOutMinerals(data);
		// Accept is enabled only when the player's coin covers one melting price.
		if(data.meltingPrice <= DataManager.Instance.playerData.coin)
        {
			acceptButton.interactable = true;
        }
        else
        {
			acceptButton.interactable = false;
		}
	}
	/// <summary>
	/// Each input shows as its translated name and required count, such as "Name(3)", joined with
	/// commas.
	/// </summary>
	private string GetInMinerals(ItemData data)
    {
		stringBuilder.Length = 0;
		for(int i=0; i< data.InMinerals.Count; ++i)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(", ");
            }
			stringBuilder.Append(DataManager.Instance.GetTranslation(data.InMinerals[i].mineralName));
			stringBuilder.Append("(");
			stringBuilder.Append(data.InMinerals[i].amount.ToString());
			stringBuilder.Append(")");

		}
		return stringBuilder.ToString();
	}
	private string GetOutMinerals(ItemData data)
	{
		stringBuilder.Length = 0;
		for (int i = 0; i < data.OutMinerals.Count; ++i)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(", ");
			}
            // Only a guaranteed output, with chance 100, shows its reward count; any lower chance
            // shows "(?)".
            if (data.OutMinerals[i].chance == 100)
            {
				stringBuilder.Append(DataManager.Instance.GetTranslation(data.OutMinerals[i].itemName));
				stringBuilder.Append("(");
				stringBuilder.Append(data.OutMinerals[i].reward.ToString());
				stringBuilder.Append(")");
			}
            else
            {
				stringBuilder.Append(DataManager.Instance.GetTranslation(data.OutMinerals[i].itemName));
				stringBuilder.Append("(?)");
			}
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// Clears handlers after notifying, so each opening must subscribe again.
	/// </summary>
	public void OnCancelButtonClick()
	{
		if (OnCancelButtonEvent != null)
		{
			gameObject.SetActive(false);
			OnCancelButtonEvent();
			OnCancelButtonEvent = null;
		}
	}
}
