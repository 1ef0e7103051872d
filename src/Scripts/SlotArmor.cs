/*
 * Fills an armor slot with the item's alias, sprite and amount, and shows an equipped label or a
 * sold-out tint through SlotDefault's override hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotArmor : SlotDefault {

    public Text alias;
    public Image image;
    public Text equipped;
    public Text qualityText;
    public Image soldOut;

    protected override void SpecificEquipped() {
        // The guard leaves the label alone until an item has been assigned.
        if (itemData) {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
    }

    protected override void SpecificUnEquipped() {
        if (itemData) {
            equipped.text = string.Empty;
        }
    }

    protected override void SpecificAttributeSetting() {
        alias.text = itemData.itemAlias;
        image.sprite = itemData.image;
        qualityText.text = itemData.amount.ToString();

        // The item counts as equipped when the player's armor name equals this item's name.
        if (DataManager.Instance.playerData.armor.CompareTo(itemData.name) == 0) {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
        else {
            equipped.text = string.Empty;
        }
    }

    protected override void SpecificSoldOut(bool isSoldOut) {
        // Red marks the item sold out; Color.clear hides the overlay otherwise.
        if (isSoldOut) {
            soldOut.color = Color.red;
        }
        else {
            soldOut.color = Color.clear;
        }
    }
}
