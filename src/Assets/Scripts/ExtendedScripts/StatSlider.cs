/*
 * Drives a slider dialog that spends unspent stat points on one of six player stats in a single
 * step. ShowExchanger must run first: it stores the chosen stat index, resets the slider to zero
 * and caps it, and every later helper switches on that stored index. The plus, minus and drag
 * handlers all go through OnSliderMove, which previews the resulting stat and enables confirm only
 * above zero. Confirm writes the stat and point balance into DataManager's player data, saves, and
 * raises OnConfirmButtonEvent; cancel only raises OnCancelButtonEvent and leaves the data
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StatSlider : MonoBehaviour  {

    public Text statNameText;
    public Text amountText;
    public Text currentStatText;
    public Text maxText;
    public Slider exchangeSlider;
    public Button confirmButton;

    /// <summary>
    /// Raised after the points have been applied and saved, so a listener can re-read player data;
    /// skipped when nobody subscribes.
    /// </summary>
    public event Action OnConfirmButtonEvent;
    public event Action OnCancelButtonEvent;

    /// <summary>
    /// Stat index set by ShowExchanger, using the mapping listed in GetMaxValue; a value outside 0
    /// to 5 makes every switch fall through to its default.
    /// </summary>
    private int statMode;

    public void ShowExchanger(int mode)
    {
        statMode = mode;
        // Zeroed before the max and the stat preview are set, because GetCurrentPlayerStat adds
        // the slider value to the stored stat.
        exchangeSlider.value = 0;
        exchangeSlider.maxValue = GetMaxValue();
        statNameText.text = GetStatName();
        currentStatText.text = GetCurrentPlayerStat().ToString();
        amountText.text = "0";
        maxText.text = DataManager.Instance.playerData.remainPoints.ToString();
        confirmButton.interactable = false;
    }

    /// <summary>
    /// Avoid and luck are capped so the stat cannot pass 40: the limit is the smaller of the gap to
    /// 40 and the remaining points, e.g. avoid 35 with 12 points gives min(5, 12) = 5. The other
    /// four stats may take every remaining point.
    /// </summary>
    private int GetMaxValue()
    {
        // 0 strength 1 defence 2 mining 3 avoid 4 luck 5 maxHp
        int avoidMaxValue = 40;
        int luckMaxValue = 40;

        switch (statMode)
        {
            case 0:
            case 1:
            case 2:
            case 5:
                return DataManager.Instance.playerData.remainPoints;
            case 3:
                int avoidPoints = avoidMaxValue - DataManager.Instance.playerData.avoid;
                avoidPoints = DataManager.Instance.playerData.remainPoints > avoidPoints ? avoidPoints : DataManager.Instance.playerData.remainPoints;
                return avoidPoints;
            case 4:
                int luckPoints = luckMaxValue - DataManager.Instance.playerData.luck;
                luckPoints = DataManager.Instance.playerData.remainPoints > luckPoints ? luckPoints : DataManager.Instance.playerData.remainPoints;
                return luckPoints;
        }

        return 0;
    }

    private string GetStatName()
    {
        switch (statMode)
        {
            case 0: return DataManager.Instance.GetTranslation("Strength");
            case 1: return DataManager.Instance.GetTranslation("Defence");
            case 2: return DataManager.Instance.GetTranslation("Mining");
            case 3: return DataManager.Instance.GetTranslation("Avoid");
            case 4: return DataManager.Instance.GetTranslation("Luck");
            case 5: return DataManager.Instance.GetTranslation("HP");
        }

        return string.Empty;
    }

    private int GetCurrentPlayerStat()
    {
        switch (statMode)
        {
            case 0: return DataManager.Instance.playerData.strength + (int)exchangeSlider.value;
            case 1: return DataManager.Instance.playerData.defence + (int)exchangeSlider.value;
            case 2: return DataManager.Instance.playerData.mining + (int)exchangeSlider.value;
            case 3: return DataManager.Instance.playerData.avoid + (int)exchangeSlider.value;
            case 4: return DataManager.Instance.playerData.luck + (int)exchangeSlider.value;
            // Each point on max HP is worth 10, matching the multiplier in OnConfirmButtonClick;
            // e.g. maxHp 100 with the slider at 3 previews 130.
            case 5: return DataManager.Instance.playerData.maxHp + (int)(exchangeSlider.value)*10;
        }

        return 0;
    }

    public void OnIncreaseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // Steps up by one but never past maxValue; OnSliderMove is called directly so the labels
        // also update on the button path.
        exchangeSlider.value = (exchangeSlider.value + 1) <= exchangeSlider.maxValue ? (exchangeSlider.value + 1) : exchangeSlider.value;
        OnSliderMove();
    }

    public void OnDecreaseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // Steps down by one and floors at zero.
        exchangeSlider.value = (exchangeSlider.value - 1) > 0 ? (exchangeSlider.value - 1) : 0;
        OnSliderMove();
    }

    public void OnSliderMove()
    {
        currentStatText.text = GetCurrentPlayerStat().ToString();
        // N0 prints the slider's float as a whole number with no decimals.
        amountText.text = exchangeSlider.value.ToString("N0");

        if (exchangeSlider.value > 0)
        {
            confirmButton.interactable = true;
        }
        else
        {
            confirmButton.interactable = false;
        }
    }

    public void OnConfirmButtonClick()
    {
        switch (statMode)
        {
            case 0: DataManager.Instance.playerData.strength += (int)exchangeSlider.value; break;
            case 1: DataManager.Instance.playerData.defence += (int)exchangeSlider.value; break;
            case 2: DataManager.Instance.playerData.mining += (int)exchangeSlider.value; break;
            case 3: DataManager.Instance.playerData.avoid += (int)exchangeSlider.value; break;
            case 4: DataManager.Instance.playerData.luck += (int)exchangeSlider.value; break;
            case 5: DataManager.Instance.playerData.maxHp += (int)exchangeSlider.value*10; break;
        }

        // Points are deducted by the same slider amount added to the stat, so for HP one point
        // costs one even though it adds 10.
        DataManager.Instance.playerData.remainPoints = DataManager.Instance.playerData.remainPoints - (int)exchangeSlider.value;
        // Saved before the event fires, so listeners see persisted data.
        DataManager.Instance.SavePlayerData();
        if (OnConfirmButtonEvent != null)
        {
            OnConfirmButtonEvent();
        }
    }

    public void OnCancelButtonClick()
    {
        if (OnCancelButtonEvent != null)
        {
            OnCancelButtonEvent();
        }
    }
}
