/*
 * Craft confirmation: ShowCrafter lists the coin price and required minerals, and enables crafting
 * only when the player has enough of both. Bullets and minerals go to the exchange viewer in craft
 * mode, whose confirm and cancel come back here. Other items run a progress bar, then spend coin
 * and minerals and add one item. The confirm callback fires once and is then cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using Soomla;

public class ViewerCraft : MonoBehaviour {
	public event System.Action OnConfirmButtonEvent;
	public Text titleText;
	public Text craftableText;
	public Text priceText;
	public Text inMineralText;
	public Image image;
	public Button craftButton;
	
	public GameObject craftMenuBar;
	public GameObject information;
	public GameObject progress;
	public Text progressingText;
	public Image progressBar;

	public ViewerExchange exchangeViewer;

	ItemData itemData;

	StringBuilder stringBuilder = new StringBuilder();
	
	public void ShowCrafter(ItemData data) {		
		exchangeViewer.gameObject.SetActive(false);
		itemData = data;

		// IsCraftable reads itemData, so itemData must be assigned first.
		if (IsCraftable()) {
			craftableText.text = DataManager.Instance.GetTranslation("Possible");
			craftButton.interactable = true;
		} else {
			craftableText.text = DataManager.Instance.GetTranslation("Impossible");
			craftButton.interactable = false;
		}

		information.SetActive(true);
		craftMenuBar.SetActive(true);
		progress.SetActive(false);
		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		// The shared builder is read here before GetInMinerals clears and reuses it below.
		titleText.text = stringBuilder.ToString();
		priceText.text = Services.GetCommaString (itemData.craftPrice);
		inMineralText.text = GetInMinerals (itemData);
		image.sprite = itemData.image;
	}
	
	/// <summary>
	/// Returns false on the first shortfall; an empty mineral list leaves only the coin check.
	/// </summary>
	bool IsCraftable() {//살수 있으면 true, 없으면 false
		if(DataManager.Instance.playerData.coin < itemData.craftPrice) {
			return false;
		}

		for(int i=0;i<itemData.InMinerals.Count;i++) {
			ItemData data = DataManager.Instance.GetItemData(itemData.InMinerals[i].mineralName);
			if(data.amount < itemData.InMinerals[i].amount) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Each entry becomes the translated name, the amount in brackets and a space. For example,
	/// amounts 3 and 1 give "&lt;name&gt;(3) &lt;name&gt;(1) ", trailing space included.
	/// </summary>
	string GetInMinerals(ItemData data) {
		stringBuilder.Length = 0;
		for (int i = 0; i < data.InMinerals.Count; i++) {
			stringBuilder.Append (DataManager.Instance.GetTranslation (data.InMinerals [i].mineralName));
			stringBuilder.Append ("(");
			stringBuilder.Append (data.InMinerals [i].amount.ToString ());
			stringBuilder.Append (") ");
		}
		return stringBuilder.ToString();
	}
	
	public void OnCraftConfirmButtonClick() {
		if (itemData.category == ItemCategory.BULLET || itemData.category == ItemCategory.MINERAL) {
			// The exchange viewer reports back through these two handlers, and this viewer hides
			// itself while the exchange viewer is shown.
			exchangeViewer.OnCancelButtonEvent += OnExchangeCancelClick;
			exchangeViewer.OnConfirmButtonEvent += OnExchangeConfirmClick;

			exchangeViewer.gameObject.SetActive(true);
			exchangeViewer.ShowExchanger(itemData, ExchangeMode.CRAFT);

			this.gameObject.SetActive(false);
		} else {
			information.SetActive(false);
			craftMenuBar.SetActive(false);
			progress.SetActive(true);
			StartCoroutine("OnCraftingItem");
		}
	}

	/// <summary>
	/// Forwards the exchange confirm to this viewer's own subscriber once, then clears it.
	/// </summary>
	public void OnExchangeConfirmClick () {
		if (OnConfirmButtonEvent != null) {
			this.exchangeViewer.gameObject.SetActive(false);
			OnConfirmButtonEvent ();
			OnConfirmButtonEvent = null;
		}
	}

	public void OnExchangeCancelClick () {
		// Stops a progress bar started by name, then shows this viewer again.
		StopCoroutine ("OnCraftingItem");
		this.exchangeViewer.gameObject.SetActive (false);
		this.gameObject.SetActive (true);
	}
	
	IEnumerator OnCraftingItem() {
		int loop = 0;
		// 101 steps of 0.05 seconds each, so crafting takes at least about five seconds.
		while (loop <= 100) {
			progressingText.text = loop.ToString();
			progressBar.fillAmount = loop / 100f;
			loop++;
			yield return new WaitForSeconds(0.05f);
		}
		
		GameManager.Instance.UseCoin(itemData.craftPrice);
		for(int i=0;i<itemData.InMinerals.Count;i++) {
			InMineral mineral = itemData.InMinerals[i];
			// Each mineral is looked up by name and used in its recipe amount.
			GameManager.Instance.UseItem(DataManager.Instance.GetItemData(mineral.mineralName), mineral.amount);
		}

		GameManager.Instance.GainItem(itemData, 1);	
		
		if(OnConfirmButtonEvent != null) {
			OnConfirmButtonEvent();
			OnConfirmButtonEvent = null;
		}
	}
}
