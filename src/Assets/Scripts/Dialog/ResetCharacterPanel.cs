/*
 * Runs the character-change flow in its own scene, which it unloads to close. Start picks the
 * first screen: players with the unlimited revival purchase go straight to the class selector,
 * players inside the five-day cooldown see the remaining time, and others get the intro. Accepting
 * starts five questions where Yes and No both advance; after the fifth, Yes opens the selector and
 * No leaves. Picking a class shows a warning in the same dialog, whose Yes records the time in
 * PlayerPrefs and resets the character, after which leaving saves data and reloads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using LitJson;
using System.Text;
using System;

public class ResetCharacterPanel : MonoBehaviour
{
	[Header("Panel")]
	public GameObject introPanel;
	public GameObject dialogPanel;
	public GameObject selectorPanel;
	public GameObject resultPanel;
	public GameObject homeworkPanel;

	[Header("Attributes")]
	public Text nextAvaliableText;
	public Text examText;

	[Header("Character")]
	public Button minerButton;
	public Button explorerButton;
	public Button soliderButton;
	public Button sniperButton;

	/// <summary>
	/// Number of the question shown, 1 to 5; OnAcceptButtonClick resets it to 0 and GetExamText
	/// raises it before each display.
	/// </summary>
	int examStep;
	/// <summary>
	/// Created in Start and set as GameManager's message holder, so messages raised while the panel
	/// is open attach here.
	/// </summary>
	Transform textHolder;
	StringBuilder stringBuilder = new StringBuilder();
	/// <summary>
	/// False during the questions, true once the selector is reached; it decides what Yes and No do
	/// in the shared dialog.
	/// </summary>
	bool selectMode;
	/// <summary>
	/// Set after the reset; it makes back and Escape take the save-and-reload path.
	/// </summary>
	bool isProcessDone;

	/// <summary>
	/// Class picked in the selector, applied when the warning is answered Yes.
	/// </summary>
	PlayerType changeType;

	// Use this for initialization
	void Start()
	{
		if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.HideBannerView();
		GameManager.isSceneOpen = true;
		GameManager.isPaused = true;
		GameObject holder = new GameObject("TextHolder");
		holder.transform.SetParent(transform);
		textHolder = holder.transform;
		GameManager.Instance.messageHolder = textHolder;

		selectMode = false;
		isProcessDone = false;

		// The purchase bypasses both the questions and the cooldown.
		if (IAPManager.Instance.inappUnlimitedRevival)
		{
			RefreshSelector();
			selectorPanel.SetActive(true);
			selectMode = true;
		}
		else if (RefreshAvailableTime())
		{
			// When RefreshAvailableTime returns true it has already written the remaining time
			// into nextAvaliableText.
			introPanel.SetActive(false);
			dialogPanel.SetActive(false);
			selectorPanel.SetActive(false);
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(true);
		}
		else
		{
			introPanel.SetActive(true);
			dialogPanel.SetActive(false);
			selectorPanel.SetActive(false);
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(false);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// With the dialog up, Escape acts as No, which during the questions just moves to the
			// next one.
			if (dialogPanel.activeSelf)
			{
				OnNoButtonClick();
			}
			else
			{
				OnBackButtonClick();
			}
		}
	}

	public void OnBackButtonClick()
	{
		if (!isProcessDone)
		{
			if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.ShowBannerView();
			// Collected messages go back to the original holder before unloading, since the holder
			// is a child of this panel and would be destroyed with its scene.
			for (int i = textHolder.childCount - 1; i >= 0; i--)
			{
				textHolder.GetChild(i).transform.SetParent(GameManager.Instance.originMsgHolder);
			}
			GameManager.isPaused = false;
			SceneManager.UnloadSceneAsync("UIResetCharacterPanel");
			GameManager.isSceneOpen = false;
		}
        else
        {
			// After a reset, closing must save and reload rather than just unload.
			OnCompleteButtonClick();
        }
	}

	public void OnYesButtonClick()
	{
		if (!selectMode)
		{
			// Trace: Accept shows question 1, each Yes or No shows the next, and at question 5
			// examStep is 5, so Yes opens the selector and No leaves.
			if (examStep >= 5)
			{
				RefreshSelector();
				dialogPanel.SetActive(false);
				selectorPanel.SetActive(true);
				selectMode = true;
			}
			else
			{
				GetExamText();
			}
		}
		else
		{
			// In select mode, Yes answers the warning shown by a class button.
			ProcessResetPlayerCharacter(changeType);
		}
	}

	void RefreshSelector()
	{
		// All four are disabled first, then every class but the current one is enabled; an
		// unmatched type leaves all four disabled.
		minerButton.interactable = false;
		explorerButton.interactable = false;
		soliderButton.interactable = false;
		sniperButton.interactable = false;

		switch (DataManager.Instance.playerData.characterType)
		{
			case PlayerType.EXPLORER:
				explorerButton.interactable = false;
				minerButton.interactable = true;
				soliderButton.interactable = true;
				sniperButton.interactable = true;
				break;
			case PlayerType.MINER:
				explorerButton.interactable = true;
				minerButton.interactable = false;
				soliderButton.interactable = true;
				sniperButton.interactable = true;
				break;
			case PlayerType.SOLIDER:
				explorerButton.interactable = true;
				minerButton.interactable = true;
				soliderButton.interactable = false;
				sniperButton.interactable = true;
				break;
			case PlayerType.SNIPER:
				explorerButton.interactable = true;
				minerButton.interactable = true;
				soliderButton.interactable = true;
				sniperButton.interactable = false;
				break;
		}
	}

	public void OnNoButtonClick()
	{
		if (!selectMode)
		{
			if (examStep >= 5)
			{
				OnBackButtonClick();
			}
			else
			{
				GetExamText();
			}
		}
		else
		{
			// Declining the warning returns to the selector to pick again.
			dialogPanel.SetActive(false);
			selectorPanel.SetActive(true);
		}
	}

	public void OnAcceptButtonClick()
	{
		// GetExamText increments first, so starting at 0 shows question 1.
		examStep = 0;
		GetExamText();

		introPanel.SetActive(false);
		dialogPanel.SetActive(true);
	}

	void GetExamText()
	{
		examStep++;
		// Question text is looked up by key with the step number appended, e.g.
		// ResetCharacterQuestion3.
		string refString = "ResetCharacterQuestion" + examStep.ToString();
		examText.text = DataManager.Instance.GetTranslation(refString);
	}

	public void OnCancelButtonClick()
	{
		OnBackButtonClick();
	}

	public void OnCompleteButtonClick()
	{
		GameManager.isUIOpen = false;
		GameManager.isPaused = false;
		GameManager.isSceneOpen = false;
		if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.HideBannerView();
		DataManager.Instance.SavePlayerData();
		DataManager.Instance.SaveItemData();
		// LoadScene in its default single mode replaces every open scene, this one included, so no
		// unload is needed.
		SceneManager.LoadScene("MainScene");
	}

	bool RefreshAvailableTime()
	{
		// GetNextAvaliableTime returns the remaining ticks; a TimeSpan of zero or less means the
		// cooldown is over.
		TimeSpan timeSpan = new TimeSpan(GetNextAvaliableTime());

		if (timeSpan.TotalSeconds > 0)
		{
			stringBuilder.Length = 0;
			stringBuilder.Append(DataManager.Instance.GetTranslation("ResetCharacterNextAvaliableTime"));
			stringBuilder.Append("\n");
			// Only days, hours and minutes are shown: 1 day 2 hours 30 minutes 40 seconds reads as
			// 1, 2 and 30 with translated unit words, seconds dropped.
			stringBuilder.Append(timeSpan.Days.ToString());
			stringBuilder.Append(DataManager.Instance.GetTranslation("Day"));
			stringBuilder.Append(" ");
			stringBuilder.Append(timeSpan.Hours.ToString());
			stringBuilder.Append(DataManager.Instance.GetTranslation("Hour"));
			stringBuilder.Append(" ");
			stringBuilder.Append(timeSpan.Minutes.ToString());
			stringBuilder.Append(DataManager.Instance.GetTranslation("Minute"));

			nextAvaliableText.text = stringBuilder.ToString();
			return true;
		}

		return false;
	}

	long GetNextAvaliableTime()
	{
		// Holds the tick count of the last reset as a string; a missing or unparsable value counts
		// as tick 0, which makes the elapsed time huge and the result negative, so the reset is
		// available.
		string refString = PlayerPrefs.GetString("ResetPlayerCharacter", "0");
		long lastTick = 0;

		if (!long.TryParse(refString, out lastTick))
		{
			lastTick = 0;
		}

		// Five days in 100-nanosecond ticks: 5 × 86400 s × 10,000,000 = 4,320,000,000,000.
		const long fiveDays = 4320000000000;
		return fiveDays - (DateTime.Now.Ticks - lastTick);
	}

	void ProcessResetPlayerCharacter(PlayerType changeType)
	{
		// The timestamp is written before the reset so the cooldown starts from this moment.
		PlayerPrefs.SetString("ResetPlayerCharacter", DateTime.Now.Ticks.ToString());

		DataManager.Instance.ResetPlayerCharacter(changeType);
		selectorPanel.SetActive(false);
		resultPanel.SetActive(true);
		isProcessDone = true;
	}

	public void OnExplorerButtonClick()
	{
		// Each class button reuses the dialog for a warning; selectMode is already true, so its
		// Yes calls ProcessResetPlayerCharacter with the stored type.
		examText.text = DataManager.Instance.GetTranslation("ResetCharacterWarning");
		dialogPanel.SetActive(true);
		selectorPanel.SetActive(false);
		changeType = PlayerType.EXPLORER;
	}

	public void OnSniperButtonClick()
	{
		examText.text = DataManager.Instance.GetTranslation("ResetCharacterWarning");
		dialogPanel.SetActive(true);
		selectorPanel.SetActive(false);
		changeType = PlayerType.SNIPER;
	}

	public void OnMinerButtonClick()
	{
		examText.text = DataManager.Instance.GetTranslation("ResetCharacterWarning");
		dialogPanel.SetActive(true);
		selectorPanel.SetActive(false);
		changeType = PlayerType.MINER;
	}

	public void OnSoliderButtonClick()
	{
		examText.text = DataManager.Instance.GetTranslation("ResetCharacterWarning");
		dialogPanel.SetActive(true);
		selectorPanel.SetActive(false);
		changeType = PlayerType.SOLIDER;
	}
}
