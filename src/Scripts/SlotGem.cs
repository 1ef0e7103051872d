/*
 * Gem slot: shows the item's alias, sprite and amount, and an "Equipped" label when the player's
 * equipped gem name equals this item's name; equip and unequip calls only change that label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotGem : SlotDefault
{
    public Text alias;
    public Image image;
    public Text equipped;
    public Text quality;

    protected override void SpecificEquipped()
    {
        // Skipped until SetSlotAttr has supplied an item.
        if (itemData)
        {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
    }

    protected override void SpecificUnEquipped()
    {
        if (itemData)
        {
            equipped.text = string.Empty;
        }
    }

    protected override void SpecificAttributeSetting()
    {
        alias.text = itemData.itemAlias;
        image.sprite = itemData.image;
        quality.text = itemData.amount.ToString();

        if (DataManager.Instance.playerData.gem.CompareTo(itemData.name) == 0)
        {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
        else
        {
            equipped.text = string.Empty;
        }
    }
}
