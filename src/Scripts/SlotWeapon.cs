/*
 * Weapon slot: shows alias, sprite and amount, a translated gun or sword type label, and a
 * sold-out overlay. The item counts as equipped when its name matches any of the player's weapon,
 * gun or sword entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotWeapon : SlotDefault
{
    public Text alias;
    public Image image;

    public Text type;

    public Text equipped;
    public Text qualityText;

    public Image soldOut;

    protected override void SpecificEquipped()
    {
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
        qualityText.text = itemData.amount.ToString();

        // Checked in the order weapon, gun, sword; any one match is enough, and all three branches
        // set the same label.
        if (DataManager.Instance.playerData.weapon.CompareTo(itemData.name) == 0)
        {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
        else if (DataManager.Instance.playerData.gun.CompareTo(itemData.name) == 0)
        {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
        else if (DataManager.Instance.playerData.sword.CompareTo(itemData.name) == 0)
        {
            equipped.text = DataManager.Instance.GetTranslation("Equipped");
        }
        else
        {
            equipped.text = string.Empty;
        }

        // Only an exact "GUN" type gets the gun label; every other type, including lower-case
        // "gun", is labelled as a sword.
        if (itemData.WeaponParam.Type.CompareTo("GUN") == 0)
        {
            type.text = DataManager.Instance.GetTranslation("WeaponGunType");
        }
        else
        {
            type.text = DataManager.Instance.GetTranslation("WeaponSwordType");
        }
    }

    protected override void SpecificSoldOut(bool isSoldOut)
    {
        // Red marks sold out; clear hides the overlay.
        if (isSoldOut)
        {
            soldOut.color = Color.red;
        }
        else
        {
            soldOut.color = Color.clear;
        }
    }
}
