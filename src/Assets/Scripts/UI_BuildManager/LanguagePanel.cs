/*
 * Switches between Korean and English. Each language button writes its choice into the config data
 * and into PlayerPrefs under "Language", re-translates the title, and recolors both buttons.
 * Escape, or a call to CloseLanguagePanel, leaves by loading "MainScene".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LanguagePanel : MonoBehaviour
{
    public Text titleText;
    public Image englishButton;
    public Image koreanButton;

    public Color selected;
    public Color unselected;

    public void Start()
    {
        OpenLanguagePanel();
    }

    public void OpenLanguagePanel()
    {
        // Any language other than "Korean" highlights the English button.
        if (DataManager.Instance.configData.language == "Korean")
        {
            koreanButton.color = selected;
            englishButton.color = unselected;
        }
        else
        {
            koreanButton.color = unselected;
            englishButton.color = selected;
        }     
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseLanguagePanel();
        }
    }

    public void CloseLanguagePanel()
    {
        SceneManager.LoadScene("MainScene");
    }

    public void OnKoreanButtonClick()
    {
        DataManager.Instance.configData.language = "Korean";
        // Saved at once, so the choice persists even if the scene is left without further steps.
        PlayerPrefs.SetString("Language", DataManager.Instance.configData.language);
        // Only the title is re-translated here. Other text picks up the language when its own code
        // next calls GetTranslation.
        titleText.text = DataManager.Instance.GetTranslation("Language");
        OpenLanguagePanel();
    }

    public void OnEnglishButtonClick()
    {
        DataManager.Instance.configData.language = "English";
        PlayerPrefs.SetString("Language", DataManager.Instance.configData.language);
        titleText.text = DataManager.Instance.GetTranslation("Language");
        OpenLanguagePanel();
    }


}
