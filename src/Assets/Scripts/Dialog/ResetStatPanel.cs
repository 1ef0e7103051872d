/*
 * Runs the stat-reset flow in its own scene with a thirty-day cooldown kept in PlayerPrefs.
 * Without the unlimited revival purchase, players inside the cooldown see the remaining time, and
 * others see the intro and then five questions where Yes and No both advance; after the fifth, Yes
 * resets stats and No leaves. With the purchase the cooldown is ignored and the dialog opens at
 * the fifth question. The reset goes through DataManager and sets the HUD's level-up flag, and the
 * panel closes by unloading its scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using LitJson;
using System.Text;
using System;

public class ResetStatPanel : MonoBehaviour
{
	[Header("Panel")]
	public GameObject introPanel;
	public GameObject dialogPanel;
	public GameObject resultPanel;
	public GameObject homeworkPanel;

	[Header("Attributes")]
	public Text nextAvaliableText;
	public Text examText;

	int examStep;
	Transform textHolder;
	StringBuilder stringBuilder = new StringBuilder();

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

		if (IAPManager.Instance.inappUnlimitedRevival)
		{
			// GetExamText raises this to 5, so the fifth question is shown and the next Yes resets
			// at once.
			examStep = 4;
			GetExamText();

			introPanel.SetActive(false);
			dialogPanel.SetActive(true);
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(false);
		}
		else if (RefreshAvailableTime())
		{
			introPanel.SetActive(false);
			dialogPanel.SetActive(false);
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(true);
		}
		else
		{
			introPanel.SetActive(true);
			dialogPanel.SetActive(false);
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(false);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape always closes, even in the middle of the questions.
			OnBackButtonClick();
		}
	}

	public void OnBackButtonClick()
	{
		if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.ShowBannerView();
		// Messages are moved back before unloading, since the holder is a child of this panel and
		// would go with the scene.
		for (int i = textHolder.childCount - 1; i >= 0; i--)
		{
			textHolder.GetChild(i).transform.SetParent(GameManager.Instance.originMsgHolder);
		}
		GameManager.isPaused = false;
		SceneManager.UnloadSceneAsync("UIResetStatPanel");
		GameManager.isSceneOpen = false;
	}

	public void OnYesButtonClick()
	{
		// Only after the fifth question does Yes reset and No leave; before that both show the
		// next question.
		if (examStep >= 5)
		{
			ProcessResetPlayerStat();
		}
		else
		{
			GetExamText();
		}
	}

	public void OnNoButtonClick()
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

	public void OnAcceptButtonClick()
	{
		examStep = 0;
		// Starting at 0 shows question 1, since GetExamText increments first.
		GetExamText();

		introPanel.SetActive(false);
		dialogPanel.SetActive(true);
	}

	void GetExamText()
	{
		examStep++;
		string refString = "ResetStatQuestion" + examStep.ToString();
		examText.text = DataManager.Instance.GetTranslation(refString);
	}

	public void OnCancelButtonClick()
	{
		OnBackButtonClick();
	}

	public void OnCompleteButtonClick()
	{
		// Purchasers have no cooldown to show, so the panel just closes.
		if (IAPManager.Instance.inappUnlimitedRevival)
		{
			OnBackButtonClick();
		}
		else
		{
			// ProcessResetPlayerStat has just restarted the cooldown, so this shows just under
			// thirty days, e.g. 29 days 23 hours 59 minutes.
			RefreshAvailableTime();
			resultPanel.SetActive(false);
			homeworkPanel.SetActive(true);
		}
	}

	bool RefreshAvailableTime()
	{
		// A non-positive remaining time means the cooldown is over and nothing is written.
		TimeSpan timeSpan = new TimeSpan(GetNextAvaliableTime());

		if (timeSpan.TotalSeconds > 0)
		{
			stringBuilder.Length = 0;
			stringBuilder.Append(DataManager.Instance.GetTranslation("ResetStatNextAvaliableTime"));
			stringBuilder.Append("\n");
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
		// A missing or unparsable timestamp counts as tick 0, which makes the reset available.
		string refString = PlayerPrefs.GetString("ResetPlayerStat", "0");
		long lastTick = 0;

		if (!long.TryParse(refString, out lastTick))
		{
			lastTick = 0;
		}

		// Thirty days in 100-nanosecond ticks: 30 × 86400 s × 10,000,000 = 25,920,000,000,000.
		const long thirtyDays = 25920000000000;
		return thirtyDays - (DateTime.Now.Ticks - lastTick);
	}

	void ProcessResetPlayerStat()
	{
		// The timestamp is written before the reset so the cooldown starts from this moment.
		PlayerPrefs.SetString("ResetPlayerStat", DateTime.Now.Ticks.ToString());

		DataManager.Instance.ResetPlayerStat();
		HudManager.Instance.ToggleLevelUpFlag(true);
		dialogPanel.SetActive(false);
		resultPanel.SetActive(true);
	}
}
