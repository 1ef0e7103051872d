/*
 * Drives the options panel: each toggle button flips a setting held by SoundManager, DataManager
 * or QualitySettings and then rewrites its label, while OpenConfigPanel shows the panel and calls
 * RefreshConfigData to sync each label with the current state. OnCloseButtonClick hides the panel
 * and raises OnCloseButtonEvent for listeners, and the language and data center buttons leave by
 * loading another scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Config : MonoBehaviour
{
    public CreditsPanel creditsPanel;

    public Text soundText;
    public Text musicText;
    public Text vibrateText;
    public Text cameraModeText;
    public Text languageText;
    public Text qualityLevelText;

    public bool isOpened;

    public event Action OnCloseButtonEvent;

    /// <summary>
    /// 퀄리티 버튼..
    /// </summary>
    public void OnQualityToggleButtonClick()
    {
    
        // Cycles the level 0, 1, 2, 0: from 2 the increment gives 3, which wraps to 0, so this
        // button never selects a level above 2.
        int quality = QualitySettings.GetQualityLevel();

        quality++;

        if(quality >= 3)
            quality = 0;

        // The label key is "Quality" plus the level, for example Quality1, looked up through
        // GetTranslation.
        qualityLevelText.text = DataManager.Instance.GetTranslation("Quality" + quality);

        // The second argument tells Unity to apply expensive changes such as anti-aliasing at
        // once.
        QualitySettings.SetQualityLevel(quality,true);
    }

    /// <summary>
    /// 사운드 ON, OFF 버튼 클릭 핸들러..
    /// </summary>
    public void OnSoundToggleButtonClick()
    {
        SoundManager.Instance.ToggleSound();
        // The label reads the state after ToggleSound, so it shows the new setting as green ON or
        // gray OFF.
        if(SoundManager.Instance.isSoundOn)
        {
            soundText.color = Color.green;
            soundText.text = "ON";
        }
        else
        {
            soundText.color = Color.gray;
            soundText.text = "OFF";
        }
    }

    /// <summary>
    /// 음악 ON, OFF 버튼 클릭 핸들러..
    /// </summary>
    public void OnMusicToggleButtonClick()
    {
        SoundManager.Instance.ToggleMusic();
        if(SoundManager.Instance.isMusicOn)
        {
            musicText.color = Color.green;
            musicText.text = "ON";
        }
        else
        {
            musicText.color = Color.gray;
            musicText.text = "OFF";
        }
    }

    /// <summary>
    /// 진동 ON, OFF 버튼 클릭 핸들러..
    /// </summary>
    public void OnVibrateToggleButtonClick()
    {
        SoundManager.Instance.ToggleVibrate();
        if(SoundManager.Instance.isVibrateOn)
        {
            vibrateText.color = Color.green;
            vibrateText.text = "ON";
        }
        else
        {
            vibrateText.color = Color.gray;
            vibrateText.text = "OFF";
        }
    }

    public void OnCameraToggleButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        DataManager.Instance.configData.isOrthographic = !DataManager.Instance.configData.isOrthographic;

        // The flag is flipped in memory and also saved to PlayerPrefs as 1 or 0 under
        // Orthographic.
        int val = (DataManager.Instance.configData.isOrthographic == true) ? 1 : 0;

        PlayerPrefs.SetInt("Orthographic",val);

        if(DataManager.Instance.configData.isOrthographic == true)
            cameraModeText.text = "2.5D";
        else
            cameraModeText.text = "3D";
    }

    public void OnCreditsButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        creditsPanel.OpenCreditsPanel();
    }

    public void OpenConfigPanel()
    {
        isOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Labels are rewritten on every open, since the settings can be changed elsewhere while
        // the panel is hidden.
        RefreshConfigData();
    }

    public void RefreshConfigData()
    {
        if(SoundManager.Instance.isSoundOn)
        {
            soundText.color = Color.green;
            soundText.text = "ON";
        }
        else
        {
            soundText.color = Color.gray;
            soundText.text = "OFF";
        }

        if(SoundManager.Instance.isMusicOn)
        {
            musicText.color = Color.green;
            musicText.text = "ON";
        }
        else
        {
            musicText.color = Color.gray;
            musicText.text = "OFF";
        }

        if(SoundManager.Instance.isVibrateOn)
        {
            vibrateText.color = Color.green;
            vibrateText.text = "ON";
        }
        else
        {
            vibrateText.color = Color.gray;
            vibrateText.text = "OFF";
        }

        if(DataManager.Instance.configData.isOrthographic == true)
            cameraModeText.text = "2.5D";
        else
            cameraModeText.text = "3D";

        // Only the exact value Korean gets the Korean label; any other language value, including
        // empty or null, shows English.
        if(DataManager.Instance.configData.language == "Korean")
            languageText.text = "한국어";
        else
            languageText.text = "English";

        // Unlike the toggle, this reads the level without wrapping, so a level above 2 set
        // elsewhere still gets its own Quality key.
        var level = QualitySettings.GetQualityLevel();

        qualityLevelText.text = DataManager.Instance.GetTranslation("Quality" + level);
    }

    public void OnCloseButtonClick()
    {
        isOpened = false;

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        GetComponent<CanvasGroup>().alpha = 0.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = false;

        // Listeners run after the panel is already hidden.
        if(OnCloseButtonEvent != null)
            OnCloseButtonEvent();        
    }

    public void OnLanguageButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Loading a scene this way unloads the current one, so the panel is not closed first.
        SceneManager.LoadScene("LanguageScene");
    }

    public void OnDataCenterButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        SceneManager.LoadScene("DataCenterScene");
    }
}
