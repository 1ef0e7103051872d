/*
 * Shows a gem's name, image and up to four of its positive bonuses, and equips the gem on request.
 * ShowGem walks the gem parameters in a fixed order and hands each positive one to
 * SetReservedValue with the next free slot index. Bonuses beyond the fourth find no slot and are
 * not shown. The shared StringBuilder is cleared before each use. The equip button refreshes the
 * bag panel found in Start, equips the gem on the player and posts a message.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ViewerGem : MonoBehaviour
{
	public Text alias;
	public Image image;
	public Text equipped;
    public Text reserved1;
    public Text reserved2;
    public Text reserved3;
    public Text reserved4;
    public Text reservedValue1;
    public Text reservedValue2;
    public Text reservedValue3;
    public Text reservedValue4;
    public GameObject equipButton;
    public event System.Action OnCancelButtonEvent;

	private ItemData itemData;

	private BagPanel bagPanel;

	private StringBuilder stringBuilder = new StringBuilder();

	// Start is called before the first frame update
	void Start()
	{
		// Equip clicks rely on this lookup having already run.
		bagPanel = FindObjectOfType<BagPanel>();
	}
	/// <summary>
	/// Formats a whole-number bonus as "+" with thousands separators and an optional suffix, so
	/// 1500 and "%" give "+1,500%". The result is written with the translated label into slot idx;
	/// an index outside 0 to 3 changes nothing.
	/// </summary>
	private void SetReservedValue(int idx, string type, int value, string percent = "")
    {
		stringBuilder.Length = 0;
		stringBuilder.Append("+");
		stringBuilder.Append(value.ToString("N0"));
		stringBuilder.Append(percent);

		if (idx == 0)
		{
			reserved1.gameObject.SetActive(true);
			reserved1.text = DataManager.Instance.GetTranslation(type);
			reservedValue1.text = stringBuilder.ToString();
		}
		else if (idx == 1)
		{
			reserved2.gameObject.SetActive(true);
			reserved2.text = DataManager.Instance.GetTranslation(type);
			reservedValue2.text = stringBuilder.ToString();
		}
		else if (idx == 2)
		{
			reserved3.gameObject.SetActive(true);
			reserved3.text = DataManager.Instance.GetTranslation(type);
			reservedValue3.text = stringBuilder.ToString();
		}
		else if (idx == 3)
		{
			reserved4.gameObject.SetActive(true);
			reserved4.text = DataManager.Instance.GetTranslation(type);
			reservedValue4.text = stringBuilder.ToString();
		}
	}
	/// <summary>
	/// Same as the int overload but with one decimal place, so 2.5 shows as "+2.5".
	/// </summary>
	private void SetReservedValue(int idx, string type, float value, string percent = "")
	{
		stringBuilder.Length = 0;
		stringBuilder.Append("+");
		stringBuilder.Append(value.ToString("N1"));
		stringBuilder.Append(percent);

		if (idx == 0)
		{
			reserved1.gameObject.SetActive(true);
			reserved1.text = DataManager.Instance.GetTranslation(type);
			reservedValue1.text = stringBuilder.ToString();
		}
		else if (idx == 1)
		{
			reserved2.gameObject.SetActive(true);
			reserved2.text = DataManager.Instance.GetTranslation(type);
			reservedValue2.text = stringBuilder.ToString();
		}
		else if (idx == 2)
		{
			reserved3.gameObject.SetActive(true);
			reserved3.text = DataManager.Instance.GetTranslation(type);
			reservedValue3.text = stringBuilder.ToString();
		}
		else if (idx == 3)
		{
			reserved4.gameObject.SetActive(true);
			reserved4.text = DataManager.Instance.GetTranslation(type);
			reservedValue4.text = stringBuilder.ToString();
		}
	}
	public void ShowGem(ItemData data)
	{
		itemData = data;

		alias.text = data.itemAlias;
		image.sprite = data.image;

		var param = data.GemParam;

		// All slots start hidden, so unused slots from a previously shown gem don't stay visible.
		reserved1.gameObject.SetActive(false);
		reserved2.gameObject.SetActive(false);
		reserved3.gameObject.SetActive(false);
		reserved4.gameObject.SetActive(false);

		// Next free slot; each shown bonus advances it, which also fixes the display order below.
		int reservedCount = 0;

		if (param.Power > 0)
		{
			SetReservedValue(reservedCount, "Power", param.Power);
			reservedCount++;
		}
		if (param.Defence > 0)
		{
			SetReservedValue(reservedCount, "Defence", param.Defence);
			reservedCount++;
		}
		if (param.Mining > 0)
		{
			SetReservedValue(reservedCount, "Mining", param.Mining);
			reservedCount++;
		}
		if (param.Critical > 0)
		{
			// The Critical value is shown under the Luck label.
			SetReservedValue(reservedCount, "Luck", param.Critical);
			reservedCount++;
		}
		if (param.Avoid > 0)
		{
			SetReservedValue(reservedCount, "Avoid", param.Avoid);
			reservedCount++;
		}
		if (param.Hp > 0)
        {
			SetReservedValue(reservedCount, "HpBonus", param.Hp);
			reservedCount++;
		}
		if (param.Coin > 0)
        {
			SetReservedValue(reservedCount, "Coin", param.Coin);
			reservedCount++;
		}
		if (param.MiningExp > 0)
        {
			SetReservedValue(reservedCount, "MiningExp", param.MiningExp);
			reservedCount++;
		}
		if (param.EnemyExp > 0)
        {
			SetReservedValue(reservedCount, "EnemyExp", param.EnemyExp);
			reservedCount++;
		}
		if (param.Recovery > 0)
		{
			SetReservedValue(reservedCount, "Recovery", param.Recovery);
			reservedCount++;
		}
		if (param.CoinPercent > 0)
		{
			SetReservedValue(reservedCount, "CoinPercent", param.CoinPercent, "%");
			reservedCount++;
		}
		if (param.PowerPercent > 0)
		{
			SetReservedValue(reservedCount, "PowerPercent", param.PowerPercent, "%");
			reservedCount++;
		}
		if (param.DefencePercent > 0)
		{
			SetReservedValue(reservedCount, "DefencePercent", param.DefencePercent, "%");
			reservedCount++;
		}
		if (param.MiningPercent > 0)
		{
			SetReservedValue(reservedCount, "MiningPercent", param.MiningPercent, "%");
			reservedCount++;
		}
		if (param.HpPercent > 0)
		{
			SetReservedValue(reservedCount, "HpPercent", param.HpPercent, "%");
			reservedCount++;
		}
		if (param.MiningExpPercent > 0)
		{
			SetReservedValue(reservedCount, "MiningExpPercent", param.MiningExpPercent, "%");
			reservedCount++;
		}
		if (param.EnemyExpPercent > 0)
		{
			SetReservedValue(reservedCount, "EnemyExpPercent", param.EnemyExpPercent, "%");
			reservedCount++;
		}
		if (param.MoveSpeed > 0)
		{
			// Speed is stored as a multiplier and shown as a percent gain: 1.15 gives (0.15 × 100)
			// rounded, which is 15 and displays as "+15%".
			int moveSpeed = (int)Mathf.Round((param.MoveSpeed - 1) * 100);
			SetReservedValue(reservedCount, "MoveSpeed", moveSpeed, "%");
			reservedCount++;
		}

		// The gem counts as equipped when the player's saved gem name equals this item's name; the
		// equip button is then hidden.
		if (DataManager.Instance.playerData.gem.CompareTo(data.name) == 0)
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

		// The label and button change before the bag panel and player are updated.
		equipped.text = DataManager.Instance.GetTranslation("Equipped");
		equipButton.SetActive(false);
		bagPanel.RefreshEquipment(itemData);
		GameManager.Instance.player.EquipGem(itemData);

		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		// The message is the alias, a space, then the translated equip phrase.
		stringBuilder.Append(DataManager.Instance.GetTranslation("EquipItem"));	// 을 착용했습니다.
		GameManager.Instance.ShowMessage(stringBuilder.ToString());
	}
	/// <summary>
	/// Hides and notifies only if a handler is subscribed, then clears all handlers, so the opener
	/// must subscribe again next time.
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
