/*
 * Shows a tool's power, accuracy, luck and mining percent, either as an owned item with an equip
 * option or as a craft preview. ShowTool checks the player's saved tool name to choose between the
 * equipped label and the equip button. OnEquipButtonClick updates the bag panel found in Start,
 * equips the tool on the player and posts a message.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerTool : MonoBehaviour
{
	public Text alias;
	public Image image;
	public Text equipped;
	public Text power;
	public Text accuracy;
	public Text luck;
	public Text miningPercent;
	public GameObject equipButton;
	public event System.Action OnCancelButtonEvent;

	private ItemData itemData;

	private BagPanel bagPanel;

	private StringBuilder stringBuilder = new StringBuilder();

	// Start is called before the first frame update
	void Start()
	{
		bagPanel = FindObjectOfType<BagPanel>();
	}

	public void ShowTool(ItemData data)
	{
		itemData = data;

		alias.text = data.itemAlias;
		image.sprite = data.image;

		var param = data.ToolParam;
		power.text = param.Power.ToString();
		miningPercent.text = param.miningPercent.ToString("N0") + "%";
		stringBuilder.Length = 0;
		// Accuracy and mining percent carry a "%" suffix, while luck and power are plain numbers.
		stringBuilder.Append(param.Accuracy.ToString("N0"));
		stringBuilder.Append("%");
		accuracy.text = stringBuilder.ToString();
		luck.text = param.Luck.ToString("N0");

		if (DataManager.Instance.playerData.tool.CompareTo(data.name) == 0)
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
	/// <summary>
	/// The label and button change before the bag panel and player are updated; the bag panel comes
	/// from Start.
	/// </summary>
	public void OnEquipButtonClick()
	{
		equipped.text = DataManager.Instance.GetTranslation("Equipped");
		equipButton.SetActive(false);
		bagPanel.RefreshEquipment(itemData);
		GameManager.Instance.player.EquipTool(itemData);

		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("EquipItem"));	// 을 착용했습니다.
		GameManager.Instance.ShowMessage(stringBuilder.ToString());
	}
	/// <summary>
	/// Craft preview: same stats with no equipped check, and the equip button is left as it was.
	/// </summary>
	public void ShowCraftTool(ItemData data)
    {
		itemData = data;

		alias.text = data.itemAlias;
		image.sprite = data.image;

		var param = data.ToolParam;
		power.text = param.Power.ToString();
		miningPercent.text = param.miningPercent.ToString("N0") + "%";
		stringBuilder.Length = 0;
		stringBuilder.Append(param.Accuracy.ToString("N0"));
		stringBuilder.Append("%");
		accuracy.text = stringBuilder.ToString();
		luck.text = param.Luck.ToString("N0");
		equipped.text = string.Empty;
	}
    /// <summary>
    /// Handlers are cleared after notifying, so a new subscription is needed for each opening.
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
