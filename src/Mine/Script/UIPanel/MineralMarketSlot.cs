/*
 * Fills one market slot from a mineral sheet row. Quantity is a random 20..299, and buyPrice is
 * the item price times a random 10..299, so a price of 5 times 40 gives 200.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MineralMarketSlot : MonoBehaviour
{
    public Image image;
    public Text priceText;
    public Text aliasText;
    public Text quanityText;
    public ItemData itemData;
    public int buyPrice;
    public int quanity;

    public void SetAttributes(int mineralIdx)
    {
        string name = DataManager.Instance.sheetMineral.sheets[0].list[mineralIdx].Name;
        
        itemData = DataManager.Instance.GetItemData(name);
        image.sprite = itemData.image;

        quanity = UnityEngine.Random.Range(20, 300);
        buyPrice = (UnityEngine.Random.Range(10, 300) * itemData.price);
        aliasText.text = DataManager.Instance.GetTranslation(name);

        priceText.text = Services.GetCommaString(buyPrice);
        quanityText.text = quanity.ToString();
    }
}
