/*
 * Mineral slot: shows only alias, sprite and amount; its equip and unequip hooks are overridden
 * with empty bodies, so those calls change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotMineral : SlotDefault
{
    public Text alias;
    public Image image;
    public Text amountText;

    protected override void SpecificEquipped()
    {
    }

    protected override void SpecificUnEquipped()
    {
    }

    protected override void SpecificAttributeSetting()
    {
        alias.text = itemData.itemAlias;
        image.sprite = itemData.image;
        amountText.text = itemData.amount.ToString();
    }
}
