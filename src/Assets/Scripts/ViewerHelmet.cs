/*
 * Shows a helmet's defence, critical, extra HP and HP percent, either as an owned item with an
 * equip option or as a craft preview. ShowHelmet marks the helmet equipped when its name matches
 * the player's saved helmet. OnEquipButtonClick updates the bag panel found in Start, equips the
 * helmet on the player and posts a message.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerHelmet : MonoBehaviour
{
	public Text alias;
	public Image image;
	public Text equipped;
	public Text defence;
	public Text critical;
	public Text additionalHp;
	public Text hpPercent;
	public GameObject equipButton;
	public event System.Action OnCancelButtonEvent;

	private ItemData itemData;

	private StringBuilder stringBuilder = new StringBuilder();

	private BagPanel bagPanel;

	private void Start()
	{
		bagPanel = FindObjectOfType<BagPanel>();
	}
	public void ShowHelmet(ItemData data)
	{
		itemData = data;

		alias.text = data.itemAlias;
		image.sprite = data.image;

		var param = data.HelmetParam;

		defence.text = param.Defence.ToString();
		hpPercent.text = param.HpPercent.ToString("N0") + "%";
		stringBuilder.Length = 0;
		stringBuilder.Append(param.Critical.ToString("N0"));
		critical.text = stringBuilder.ToString();
		stringBuilder.Length = 0;
		// Extra HP gets a leading "+" here; the craft preview shows it without one.
		stringBuilder.Append("+");
		stringBuilder.Append(param.AdditionalHp.ToString("N0"));
		additionalHp.text = stringBuilder.ToString();

		if (DataManager.Instance.playerData.helmet.CompareTo(data.name) == 0)
		{
			equipButton.SetActive(false);
			equipped.text = DataManager.Instance.GetTranslation("Equipped");
		}
		else
		{
			equipButton.SetActive(true);
			equipped.text = string.Empty;
		}
	}
	public void OnEquipButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

		equipped.text = DataManager.Instance.GetTranslation("Equipped");
		equipButton.SetActive(false);
		// The bag panel comes from Start, so this click needs Start to have run.
		bagPanel.RefreshEquipment(itemData);
		GameManager.Instance.player.EquipHelmet(itemData);

		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("EquipItem"));	// 을 착용했습니다.
		GameManager.Instance.ShowMessage(stringBuilder.ToString());
	}
	/// <summary>
	/// Craft preview: same stats without the equipped check, and the equip button keeps whatever
	/// state it had.
	/// </summary>
	public void ShowCraftHelmet(ItemData data)
    {
		itemData = data;

		alias.text = data.itemAlias;
		image.sprite = data.image;

		var param = data.HelmetParam;

		defence.text = param.Defence.ToString();
		hpPercent.text = param.HpPercent.ToString("N0") + "%";
		stringBuilder.Length = 0;
		stringBuilder.Append(param.Critical.ToString("N0"));
		critical.text = stringBuilder.ToString();
		additionalHp.text = param.AdditionalHp.ToString("N0");
		equipped.text = string.Empty;
	}
	/// <summary>
	/// Handlers are cleared after one notification, so each opening needs a fresh subscription.
	/// </summary>
	public void OnCancelButtonClick()
    {
		if(OnCancelButtonEvent != null)
        {
			gameObject.SetActive(false);
			OnCancelButtonEvent();
			OnCancelButtonEvent = null;
        }
    }
}
