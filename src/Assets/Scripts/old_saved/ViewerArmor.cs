/*
 * Shows an armor item's stats for the bag or the craft screen. The bag view offers an equip button
 * unless the player already wears that armor. Equipping refreshes the bag, equips the player and
 * posts a message. Cancel hides the viewer and fires the subscribed callback once, then clears it,
 * so callers must subscribe again each time the viewer is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Soomla;

public class ViewerArmor : MonoBehaviour {
	public event System.Action OnCancelButtonEvent;
	public Text alias;
	public Image image;
	public Text equipped;
	public Text defence;
	public Text avoid;
	public Text additionalHp;
	public Text defencePercent;
	public GameObject equipButton;

	/// <summary>
	/// Set by ShowArmor or ShowCraftArmor; OnEquipButtonClick needs one of them to have run first.
	/// </summary>
	ItemData itemData;
	BagPanel bagPanel;

	StringBuilder stringBuilder = new StringBuilder();
	
	void Start() {
		bagPanel = FindObjectOfType<BagPanel> ();
	}

	public void ShowArmor(ItemData data) {
		itemData = data;
		alias.text = data.itemAlias;
		image.sprite = data.image;
		DataSheetArmor.Param param = data.ArmorParam;
		defence.text = param.Defence.ToString();
		defencePercent.text = param.defencePercent.ToString("N0")+"%";
		stringBuilder.Length = 0;
		stringBuilder.Append(param.Avoid.ToString("N0"));
		stringBuilder.Append("%");
		avoid.text = stringBuilder.ToString();
		stringBuilder.Length = 0;
		stringBuilder.Append("+");
		stringBuilder.Append(param.AdditionalHp.ToString("N0"));
		additionalHp.text = stringBuilder.ToString();

		// Matches by item name, so the equip button hides for the armor currently worn.
		if (DataManager.Instance.playerData.armor.CompareTo (data.name) == 0) {
			this.equipButton.SetActive(false);
			this.equipped.text = DataManager.Instance.GetTranslation("Equipped");
		} else {
			this.equipButton.SetActive(true);
			this.equipped.text = string.Empty;
		}
	}

	public void OnEquipButtonClick() {
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		equipped.text = DataManager.Instance.GetTranslation("Equipped");
		this.equipButton.SetActive(false);

		bagPanel.RefreshEquipment(itemData);
		GameManager.Instance.player.EquipArmor(itemData);

		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("EquipItem"));
		GameManager.Instance.ShowMessage(stringBuilder.ToString());
	}

	/// <summary>
	/// Shows the same stats as ShowArmor, but bonus HP has no "+" prefix, the equipped label is
	/// cleared and the equip button is left as it was.
	/// </summary>
	public void ShowCraftArmor (ItemData data) {
		itemData = data;
		alias.text = data.itemAlias;
		image.sprite = data.image;
		DataSheetArmor.Param param = data.ArmorParam;
		defence.text = param.Defence.ToString();
		defencePercent.text = param.defencePercent.ToString("N0")+"%";
		stringBuilder.Length = 0;
		stringBuilder.Append(param.Avoid.ToString("N0"));
		stringBuilder.Append("%");
		avoid.text = stringBuilder.ToString();
		additionalHp.text = param.AdditionalHp.ToString("N0");
		equipped.text = string.Empty;
	}
	
	public void OnCancelButtonClick() {
		// With no subscriber, the viewer stays open.
		if(OnCancelButtonEvent != null) {
			this.gameObject.SetActive(false);
			OnCancelButtonEvent();
			OnCancelButtonEvent = null;
		}
	}
}
