/*
 * Buy confirmation: ShowBuyer fills the title, price and image, and enables buying only if the
 * player's coins cover the price. Confirming swaps to a progress bar. When the bar fills, the coin
 * is spent, one item is added, and the confirm callback runs once and is cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using Soomla;

public class ViewerBuy : MonoBehaviour {
	public event System.Action OnConfirmButtonEvent;
	public Text titleText;
	public Text buyableText;
	public Text priceText;
	public Image image;
	public Button buyButton;

	public GameObject information;
	public GameObject progress;
	public Text progressingText;
	public Image progressBar;

	ItemData itemData;

	StringBuilder stringBuilder = new StringBuilder();

	public void ShowBuyer(ItemData data) {
		itemData = data;

		if (itemData.price <= DataManager.Instance.playerData.coin) {
			buyableText.text = DataManager.Instance.GetTranslation("Possible");
			buyButton.interactable = true;
		} else {
			buyableText.text = DataManager.Instance.GetTranslation("Impossible");
			buyButton.interactable = false;
		}

		information.SetActive(true);
		progress.SetActive(false);
		stringBuilder.Length = 0;
		stringBuilder.Append(itemData.itemAlias);
		stringBuilder.Append(" ");
		stringBuilder.Append(DataManager.Instance.GetTranslation("BuyItem"));
		titleText.text = stringBuilder.ToString();
		priceText.text = Services.GetCommaString (itemData.price);
		image.sprite = itemData.image;
	}

	public void OnBuyConfirmButtonClick() {
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

		information.SetActive(false);
		progress.SetActive(true);
		// Started by name, which must match the coroutine's method name.
		StartCoroutine("OnBuyItem");
	}

	IEnumerator OnBuyItem() {
		int loop = 0;
		// 101 steps from 0 to 100 inclusive, with a 0.01-second wait each, so the bar takes at
		// least about one second.
		while (loop <= 100) {
			progressingText.text = loop.ToString();
			progressBar.fillAmount = loop / 100f;
			loop++;
			yield return new WaitForSeconds(0.01f);
		}

		GameManager.Instance.UseCoin(itemData.price);
		GameManager.Instance.GainItem(itemData, 1);

		if(OnConfirmButtonEvent != null) {
			OnConfirmButtonEvent();
			OnConfirmButtonEvent = null;
		}
	}
}
