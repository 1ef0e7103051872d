/*
 * Spends the player's stat points. Each up button checks that points remain, and for avoid and
 * luck that the cap of 40 has not been reached. It then takes one point, raises the stat, saves
 * player data and redraws. RefreshStats reads every value from DataManager's player data, enables
 * the buttons only while points remain, and shows a max label for any capped stat. When no points
 * are left, it also clears the HUD's level-up flag. The panel is shown and hidden through its
 * CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPanel : MonoBehaviour
{
    public Text hpText;
    public Text strengthText;
    public Text defenceText;
    public Text miningText;
    public Text avoidText;
    public Text luckText;
    public Text remainPointText;

    public Button hpButton;
    public Button strengthButton;
    public Button defenceButton;
    public Button miningButton;
    public Button avoidButton;
    public Button luckButton;

    public GameObject maxAvoidText;
    public GameObject maxLuckText;

    /// <summary>
    /// Caps for avoid and luck. At 40 or more, the button is disabled and the max label shown. The
    /// handlers refuse to raise past the cap, so raising 39 to 40 is the last allowed step.
    /// </summary>
    const int MAX_AVOID = 40;
    const int MAX_LUCK = 40;

    public void ShowLevelUpPanel()
    {
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        RefreshStats();
    }

    /// <summary>
    /// Redraws all stat texts and button states from player data. Every handler calls it, whether
    /// or not it changed anything.
    /// </summary>
    void RefreshStats()
    {
        remainPointText.text = DataManager.Instance.playerData.remainPoints.ToString();
        hpText.text = DataManager.Instance.playerData.maxHp.ToString();
        strengthText.text = DataManager.Instance.playerData.strength.ToString();
        defenceText.text = DataManager.Instance.playerData.defence.ToString();
        miningText.text = DataManager.Instance.playerData.mining.ToString();
        // Avoid and luck are displayed as percentages.
        avoidText.text = DataManager.Instance.playerData.avoid.ToString() + "%";
        luckText.text = DataManager.Instance.playerData.luck.ToString() + "%";

        // Avoid and luck buttons also depend on their caps. The other four buttons depend only on
        // points.
        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            hpButton.interactable = true;
            strengthButton.interactable = true;
            defenceButton.interactable = true;
            miningButton.interactable = true;

            if (DataManager.Instance.playerData.avoid < MAX_AVOID)
            {
                avoidButton.interactable = true;
                maxAvoidText.SetActive(false);
            }
            else
            {
                avoidButton.interactable = false;
                maxAvoidText.SetActive(true);
            }

            if (DataManager.Instance.playerData.luck < MAX_LUCK)
            {
                luckButton.interactable = true;
                maxLuckText.SetActive(false);
            }
            else
            {
                luckButton.interactable = false;
                maxLuckText.SetActive(true);
            }
        }
        else
        {
            // Runs on every refresh with zero points, including opening the panel with none, so
            // spending the last point also clears the HUD flag.
            HudManager.Instance.ToggleLevelUpFlag(false);

            hpButton.interactable = false;
            strengthButton.interactable = false;
            defenceButton.interactable = false;
            miningButton.interactable = false;
            avoidButton.interactable = false;
            luckButton.interactable = false;

            // Even with all buttons disabled, the max labels still show which stats are capped.
            if (DataManager.Instance.playerData.avoid < MAX_AVOID)
            {
                maxAvoidText.SetActive(false);
            }
            else
            {
                maxAvoidText.SetActive(true);
            }

            if (DataManager.Instance.playerData.luck < MAX_LUCK)
            {
                maxLuckText.SetActive(false);
            }
            else
            {
                maxLuckText.SetActive(true);
            }
        }
    }

    public void OnHpUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Rechecks points here, so a click that arrives with zero points changes nothing but still
        // refreshes the panel.
        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            GameManager.Instance.ShowTranslationMessage("MaxHp10PointsIncreased");

            // Each point adds 10 to maxHp. For example, 3 points and maxHp 100 become 2 points and
            // maxHp 110.
            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.maxHp += 10;

            // Saves after every single point, so no spent point is lost if the panel is left
            // early.
            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    public void OnStrengthUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            GameManager.Instance.ShowTranslationMessage("StrengthLvUp");

            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.strength += 1;

            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    public void OnDefenceUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            GameManager.Instance.ShowTranslationMessage("DefenceLvUp");

            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.defence += 1;

            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    public void OnMiningUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            GameManager.Instance.ShowTranslationMessage("MiningLvUp");

            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.mining += 1;

            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    public void OnAvoidUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Both conditions are needed. With 2 points and avoid at 39, one click makes avoid 40, and
        // the refresh then disables the button even though a point remains.
        if (DataManager.Instance.playerData.remainPoints > 0 && DataManager.Instance.playerData.avoid < MAX_AVOID)
        {
            GameManager.Instance.ShowTranslationMessage("AvoidLvUp");

            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.avoid += 1;

            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    public void OnLuckUpButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Uses the same rule as avoid: a point is spent only while luck is below MAX_LUCK.
        if (DataManager.Instance.playerData.remainPoints > 0 && DataManager.Instance.playerData.luck < MAX_LUCK)
        {
            GameManager.Instance.ShowTranslationMessage("LuckLvUp");

            DataManager.Instance.playerData.remainPoints -= 1;
            DataManager.Instance.playerData.luck += 1;

            DataManager.Instance.SavePlayerData();
        }

        RefreshStats();
    }

    /// <summary>
    /// Hides the panel and stops it taking clicks, without changing any stat.
    /// </summary>
    public void HideLevelUpPanel()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }



}
