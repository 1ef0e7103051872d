/*
 * Lets the player trade part of a held item stack for 70% of its coin price and 70% of its
 * component minerals. ShowExchanger resets the slider to 0 and sets the held amount as its
 * maximum. The buttons and slider keep the value in range and enable confirming only above 0.
 * Confirming runs a short progress animation before applying the trade, then raises
 * OnConfirmButtonEvent and deactivates the object. Cancelling stops the animation and raises
 * OnCancelButtonEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RecycleExchanger : MonoBehaviour {
	public Text titleText;
	public Text amountText;
	public Text maxText;
	public Slider exchangeSlider;
	public Button confirmButton;
	public GameObject information;
	public GameObject progress;
	public Text progressingText;
	public Image progressBar;

	private ItemData itemData;
	private int[] meltingRewards = new int[5];
	private float rewardPercent = 0.7f;

	public event System.Action OnConfirmButtonEvent;
	public event System.Action OnCancelButtonEvent;

	public void ShowExchanger(ItemData data){
		information.SetActive (true);
		progress.SetActive (false);
		itemData = data;
		exchangeSlider.value = 0;
		exchangeSlider.maxValue = data.amount;
		titleText.text = data.itemAlias;
		amountText.text = "0";
		maxText.text = exchangeSlider.maxValue.ToString ("N0");
		confirmButton.interactable = false;
	}

	public void OnIncreaseButtonClick(){
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		exchangeSlider.value = exchangeSlider.value + 1 <= exchangeSlider.maxValue ? exchangeSlider.value + 1 : exchangeSlider.value;
		OnSliderMove ();
	}

	public void OnDecreaseButtonClick(){
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		exchangeSlider.value = exchangeSlider.value - 1 > 0 ? exchangeSlider.value - 1 : 0;
		OnSliderMove ();
	}

	public void OnSliderMove(){
		amountText.text = exchangeSlider.value.ToString ("N0");
		if (exchangeSlider.value > 0) {
			confirmButton.interactable = true;
		} else {
			confirmButton.interactable = false;
		}
	}

	public void OnConfirmButtonClick(){
		information.SetActive (false);
		progress.SetActive (true);
		// Started by name so OnCancelButtonClick can stop it by the same name.
		StartCoroutine ("OnRecyclingItem");
	}

	IEnumerator OnRecyclingItem(){
		int loop = 0;
		// Runs 101 steps, 0 through 100, waiting 0.01 s each, so the trade applies after about a
		// second.
		while (loop <= 100) {
			progressingText.text = loop.ToString();
			progressBar.fillAmount = loop / 100f;
			loop ++;
			yield return new WaitForSeconds(0.01f);
		}

		int exchangeAmount = (int)exchangeSlider.value;
		// Truncated to a whole number: price 100 and 3 items give 100 * 0.7 * 3 = 210 coins.
		long rewardPrice = (long)(itemData.price * rewardPercent * exchangeAmount);
		GameManager.Instance.UseItem (itemData, exchangeAmount);
		GameManager.Instance.GainCoinExp (rewardPrice, 0);
		for (int i = 0; i < itemData.InMinerals.Count; i++) {
			// Worked out per component: 5 per item and 3 items give 10.5, truncated to 10.
			int rewardAmount = (int)(itemData.InMinerals [i].amount * rewardPercent * exchangeAmount);
			GameManager.Instance.GainItem (DataManager.Instance.GetItemData (itemData.InMinerals [i].mineralName), rewardAmount);
		}
		
		if(OnConfirmButtonEvent != null)
			OnConfirmButtonEvent();
		information.SetActive (false);
		progress.SetActive (false);
		gameObject.SetActive (false);
	}

	public void OnCancelButtonClick(){
		StopCoroutine ("OnRecyclingItem");
		if(OnCancelButtonEvent != null)
			OnCancelButtonEvent();
		information.SetActive (false);
		progress.SetActive (false);
		gameObject.SetActive (false);
	}
}
