/*
 * Runs a bank screen in its own scene where the player moves coins between playerData.coin and a
 * balance stored as a string under the DepositCoin PlayerPrefs key. ShowBank rereads that balance
 * and resets the view. The deposit and withdraw buttons open a cashier panel whose slider picks
 * the amount, and Accept applies it through ExchangeDone before ShowBank refreshes. depositMode,
 * set by whichever mode was opened last, decides the direction of the exchange. currentBalance
 * carries the balance read by ShowBank or ShowWithdrawMode into that exchange.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BankPanel : MonoBehaviour {

	[Header("Balance Panel")]
	public Text balanceText;
	public Image depositButton, withdrawButton;

	public Color selectedColor = new Color(140f/255f, 140f/255f, 140f/255f, 100f/255f);
	public Color defaultColor = new Color(0f, 0f, 0f, 100f/255f);

	[Header("Casher Panel")]
	public GameObject casherPanel;
	public Button acceptButton;
	public Text casherModeText;
	public Slider exchangeSlider;
	public Text casherBalanceText;

	private double currentBalance;
	private bool depositMode;

	private void Start() {
		// Marks a scene as open for GameManager; OnExitButtonClick clears the flag again.
		GameManager.isSceneOpen = true;

		ShowBank();
	}

	public void ShowBank() {
		depositButton.color = defaultColor;
		withdrawButton.color = defaultColor;
		
		casherPanel.SetActive(false);

		if(HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.HideBannerView();
		}

		string depositString = PlayerPrefs.GetString("DepositCoin", "0");
		// double.Parse throws if the stored string is not a number; the "0" default covers a
		// missing key.
		currentBalance = double.Parse(depositString);

		balanceText.text = "$" + Services.GetCommaString(currentBalance);
	}

	private void ShowDepositMode() {
		casherPanel.SetActive(true);
		// Accept stays disabled until OnSliderMove sees a positive amount.
		acceptButton.interactable = false;
		depositMode = true;

		casherModeText.text = DataManager.Instance.GetTranslation("Deposit");

		// The slider maximum is the smaller of the room left under the 9900000000 cap and the
		// coins held. For example, a balance of 100 with 50 coins gives a maximum of 50.
		float maxDeposit = 9900000000f - (float)currentBalance;
		if(DataManager.Instance.playerData.coin < maxDeposit) {
			maxDeposit = (float)DataManager.Instance.playerData.coin;
		}
		exchangeSlider.value = 0;
		exchangeSlider.maxValue = maxDeposit;
		casherBalanceText.text = "0";

		depositButton.color = selectedColor;
		withdrawButton.color = defaultColor;
	}

	private void ShowWithdrawMode() {
		casherPanel.SetActive(true);
		acceptButton.interactable = false;
		depositMode = false;

		casherModeText.text = DataManager.Instance.GetTranslation("Withdraw");

		string depositString = PlayerPrefs.GetString("DepositCoin", "0");
		currentBalance = double.Parse(depositString);
		// A negative stored balance is offered as zero, so the slider range cannot go below zero.
		if(currentBalance < 0) {
			currentBalance = 0;
		}
		exchangeSlider.maxValue = (float)currentBalance;
		// A withdrawal starts at the full balance.
		exchangeSlider.value = (float)currentBalance;
		casherBalanceText.text = "$" + Services.GetCommaString(currentBalance);

		depositButton.color = defaultColor;
		withdrawButton.color = selectedColor;
	}

	public void OnIncreaseButtonClick() {
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

		// Steps up by one coin without passing maxValue. OnSliderMove is called by hand to refresh
		// the text and the Accept button.
		exchangeSlider.value = (exchangeSlider.value + 1f <= exchangeSlider.maxValue) ? exchangeSlider.value + 1f : exchangeSlider.value;
		OnSliderMove();
	}

	public void OnDecreaseButtonClick() {
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

		exchangeSlider.value = (exchangeSlider.value - 1f > 0f) ? exchangeSlider.value - 1f : 0f;
		OnSliderMove();
	}

	public void OnSliderMove() {
		casherBalanceText.text = "$" + Services.GetCommaString(exchangeSlider.value);
		// Accept is only ever enabled here, never disabled, so it stays usable until a mode is
		// reopened.
		if(exchangeSlider.value > 0 && !acceptButton.interactable) {
			acceptButton.interactable = true;
		}
	}
	#region BUTTON_CLICK
	public void OnWithdrawButtonClick() {
		ShowWithdrawMode();
	}

	public void OnDepositButtonClick() {
		ShowDepositMode();
	}

	public void OnAcceptButtonClick() {
		casherPanel.SetActive(false);

		ExchangeDone();
		ShowBank();
	}

	public void OnCancelButtonClick() {
		casherPanel.SetActive(false);
		ShowBank();
	}

	public void OnExitButtonClick() {
		if(HudManager.Instance.IsAdsOn()) {
			AdmobManager.instance.ShowBannerView();
		}

		GameManager.isPaused = false;
		SceneManager.UnloadSceneAsync("UIBankPanel");
		GameManager.isSceneOpen = false;
	}
	#endregion

	private void ExchangeDone() {
		if(depositMode) {
			// Deposit moves the slider amount from coins into the balance. The new balance is
			// written only when it is not negative, while both stores are saved in every case.
			currentBalance = currentBalance + exchangeSlider.value;
			if(currentBalance >= 0) {
				DataManager.Instance.playerData.coin = DataManager.Instance.playerData.coin - exchangeSlider.value;
				PlayerPrefs.SetString("DepositCoin", currentBalance.ToString());
			}
		} else {
			// Withdraw works the other way: a balance of 500 with the slider at 200 stores 300 and
			// adds 200 coins.
			currentBalance = currentBalance - exchangeSlider.value;
			if(currentBalance >= 0) {
				DataManager.Instance.playerData.coin = DataManager.Instance.playerData.coin + exchangeSlider.value;
				PlayerPrefs.SetString("DepositCoin", currentBalance.ToString());
			}
		}
		DataManager.Instance.SavePlayerData();
		PlayerPrefs.Save();
	}
}
