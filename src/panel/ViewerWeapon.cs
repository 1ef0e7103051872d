/*
 * Fills a weapon detail view from an ItemData: name, image, damage, damage percent, attack
 * interval, range and bullet type. ShowWeapon is used for owned items and checks whether the
 * weapon sits in the player's weapon, gun or sword slot; ShowCraftWeapon shows the same stats with
 * no equip state. The equip button acts on the last item shown and refreshes the BagPanel found at
 * Start. A single StringBuilder is reused for every text and cleared before each one.
 */
using System;
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class ViewerWeapon : MonoBehaviour
{
	public Text alias;
	public Image image;
	public Text equipped;
	public Text power;
	public Text rate;
	public Text range;
	public Text ammoType;
	public Text damagePercent;
	public GameObject bulletSlot;
	public GameObject equipButton;
	
	/// <summary>
	/// Listeners run once on cancel and are then cleared, so a caller has to subscribe again each
	/// time it opens the view.
	/// </summary>
	public event Action OnCancelButtonEvent;
	/// <summary>
	/// Item from the most recent Show call; the equip button acts on it.
	/// </summary>
	private ItemData itemData;
	private BagPanel bagPanel;
    /// <summary>
    /// Shared buffer; setting Length to 0 clears it before each new text.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    private void Start ()
	{
		bagPanel = FindObjectOfType<BagPanel>();
	}
	
	public void ShowWeapon(ItemData data)
	{
		itemData = data;
		alias.text = data.itemAlias;
		image.sprite = data.image;
		DataSheetWeapon.Param param = data.WeaponParam;
		power.text = param.damage.ToString();
        damagePercent.text = param.dmgPercent.ToString("N0") + "%";

        stringBuilder.Length = 0;

        // Swords show 2 minus their rate, so a rate of 1.25 displays 0.75 s; other weapons show
        // the rate unchanged.
        if (param.Type.CompareTo("SWORD") == 0)
        {
            
            stringBuilder.Append((2f - param.rate).ToString("N2"));
            stringBuilder.Append(" s");
            rate.text = stringBuilder.ToString();
        }
        else
        {
            
            stringBuilder.Append(param.rate.ToString("N2"));
            stringBuilder.Append(" s");
            rate.text = stringBuilder.ToString();
        }

        stringBuilder.Length = 0;
        // Range is shown with one decimal and a metre suffix, for example 3.5 m.
        stringBuilder.Append(param.range.ToString("N1"));
        stringBuilder.Append(" m");
        range.text = stringBuilder.ToString();

        // The item counts as equipped if its name matches the weapon, gun or sword slot; in that
        // case the equip button is hidden.
        if (DataManager.Instance.playerData.weapon.CompareTo(data.name) == 0)
		{
			equipButton.SetActive(false);
			equipped.text = DataManager.Instance.GetTranslation("Equipped");
		}
		else if (DataManager.Instance.playerData.gun.CompareTo(data.name) == 0)
		{
			equipButton.SetActive(false);
			equipped.text = DataManager.Instance.GetTranslation("Equipped");
		}
		else if (DataManager.Instance.playerData.sword.CompareTo(data.name) == 0)
		{
			equipButton.SetActive(false);
			equipped.text = DataManager.Instance.GetTranslation("Equipped");
		}
		else
		{
			equipButton.SetActive(true);
			equipped.text = string.Empty;
		}

		// The bullet slot is shown only when the bullet type is something other than UNDEFINED,
		// and it displays that type's translated name.
		if (param.bullet.CompareTo("UNDEFINED") != 0)
		{
			bulletSlot.SetActive(true);
			ammoType.text = DataManager.Instance.GetTranslation(param.bullet);
		}
		else
		{
			bulletSlot.SetActive(false);
		}
	}
	
	public void OnEquipWeaponButtonClick()
	{
		// Marks the view as equipped, equips the item on the player, refreshes the bag panel, then
		// shows a message made of the alias, a space and the translated EquipItem text.
		equipped.text = DataManager.Instance.GetTranslation("Equipped");
		equipButton.SetActive(false);
		GameManager.Instance.player.EquipWeapon(itemData);
		bagPanel.RefreshEquipment(itemData);

        stringBuilder.Length = 0;
        stringBuilder.Append(itemData.itemAlias);
        stringBuilder.Append(" ");
        stringBuilder.Append(DataManager.Instance.GetTranslation("EquipItem"));
        GameManager.Instance.ShowMessage(stringBuilder.ToString());
	}
	
	/// <summary>
	/// Same stat display as ShowWeapon, but without any slot check: the equipped text is cleared
	/// and the equip button is left in its current state.
	/// </summary>
	public void ShowCraftWeapon (ItemData data)
	{
		itemData = data;
		alias.text = data.itemAlias;
		image.sprite = data.image;
		DataSheetWeapon.Param param = data.WeaponParam;
		power.text = param.damage.ToString();
        damagePercent.text = param.dmgPercent.ToString("N0") + "%";

        stringBuilder.Length = 0;

        if (param.Type.CompareTo("SWORD") == 0)
        {

            stringBuilder.Append((2f - param.rate).ToString("N2"));
            stringBuilder.Append(" s");
            rate.text = stringBuilder.ToString();
        }
        else
        {

            stringBuilder.Append(param.rate.ToString("N2"));
            stringBuilder.Append(" s");
            rate.text = stringBuilder.ToString();
        }
        stringBuilder.Length = 0;
        stringBuilder.Append(param.range.ToString("N1"));
        stringBuilder.Append(" m");
        range.text = stringBuilder.ToString();

        if (param.bullet.CompareTo("UNDEFINED") != 0)
		{
			bulletSlot.SetActive(true);
			ammoType.text = DataManager.Instance.GetTranslation(param.bullet);
		}
		else
		{
			bulletSlot.SetActive(false);
		}
		
		equipped.text = string.Empty;
	}
	
	public void OnCancelButtonClick()
	{
		// With no listener subscribed, the button does nothing and the view stays open.
		if (OnCancelButtonEvent != null)
		{
			// Hides the view before invoking the listeners, then clears them so each subscription
			// fires only once.
			gameObject.SetActive(false);
			OnCancelButtonEvent();
			OnCancelButtonEvent = null;
		}
	}
}
