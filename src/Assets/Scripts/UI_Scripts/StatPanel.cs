/*
 * Character stat screen that reads player data from DataManager into labels and lets the player
 * spend remaining points. Start subscribes to the embedded StatSlider's confirm and cancel events.
 * Each stat button either opens that slider, when the quick-slider toggle is on, or spends exactly
 * one point, saves and refreshes. RefreshCharacterStat is the shared redraw path: it fills the
 * summary labels and enables stat buttons only while points remain, and for avoid and luck only
 * below 40. A second tab shows per-stat base, equipment, percent and total figures.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatPanel : MonoBehaviour 
{
    [Header("Character")]
    public Text levelText;
    public Text expText;
    public Text hpText;

    public Image characterImage;
    public Sprite minerImage;
    public Sprite soldierImage;
    public Sprite explorerImage;
    public Sprite sniperImage;
    public Text specialSkill1Explain;
    public Text specialSkill2Explain;
    public Text coinAmountText;
    public Text remainStatPointText;
    public Toggle toggleQuickSlider;
    public GameObject quickSliderObject;

    public StatSlider sliderStatPanel;

    [Header("Stat Panel")]
    public GameObject statPanel;
    public Text strengthText;
    public Text defeneceText;
    public Text miningText;
    public Text avoidText;
    public Text luckText;
    public Text healthText;
    public Text weaponDamageText;
    public Text armorDefenceText;
    public Text miningPowerText;
    public Text armorAvoidText;
    public Text miningLuckText;
    public Text armorHealthText;

    [Header("Panel")]
    public GameObject statDetailPanel;
    public Text strStat;
    public Text strEquip;
    public Text strInc;
    public Text strTotal;
    public Text defStat;
    public Text defEquip;
    public Text defInc;
    public Text defTotal;
    public Text miningStat;
    public Text miningEquip;
    public Text miningInc;
    public Text miningTotal;
    public Text avoidStat;
    public Text avoidEquip;
    public Text avoidInc;
    public Text avoidTotal;
    public Text lukStat;
    public Text lukEquip;
    public Text lukInc;
    public Text lukTotal;
    public Text hpStat;
    public Text hpEquip;
    public Text hpInc;
    public Text hpTotal;

    public Image statButton;
    public Image statDetailButton;

    [Header("StatButton")]
    public Button strengthButton;
    public Button defenseButton;
    public Button miningButton;
    public Button avoidButton;
    public Button luckButton;
    public Button healthButton;

    /// <summary>
    /// Set while the panel is shown and cleared by the back handler.
    /// </summary>
    public bool isStatOpened;
    /// <summary>
    /// Must match the 40 cap hard-coded in StatSlider.GetMaxValue, or the buttons and the slider
    /// disagree about when avoid and luck are full.
    /// </summary>
    private const int MAX_AVOID = 40;
    private const int MAX_LUCK = 40;

    private void Start()
    {
        sliderStatPanel.OnConfirmButtonEvent += OnStatSliderConfirmed;
        sliderStatPanel.OnCancelButtonEvent += OnStatSliderCanceled;
    }

    private void Update()
    {
        // Escape closes the panel in any frame it is pressed while this object is active.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }

    public void ShowStatPanel()
    {
        isStatOpened = true;
        // The banner is hidden only when ads are on, so the panel is not overlapped.
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
        RefreshCharacterStat();
        // Highlighted and dim colours mark the stat tab as selected; the same pair is swapped in
        // the tab handlers.
        statButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        statDetailButton.color = new Color(0f, 0f, 0f, 0.392f);
        statPanel.SetActive(true);
        statDetailPanel.SetActive(false);
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
        GetCharacterSpecialSkill();
    }

    public void RefreshCharacterStat()
    {
        levelText.text = DataManager.Instance.playerData.level.ToString();
        // HP shows current HP against tMaxHp, the total, not the base maxHp shown in healthText.
        hpText.text = DataManager.Instance.playerData.hp.ToString() + "/" + DataManager.Instance.playerData.tMaxHp.ToString();
        expText.text = DataManager.Instance.playerData.exp.ToString() + "/" + DataManager.Instance.playerData.maxExp.ToString();
        remainStatPointText.text = DataManager.Instance.playerData.remainPoints.ToString();

        strengthText.text = DataManager.Instance.playerData.strength.ToString();
        defeneceText.text = DataManager.Instance.playerData.defence.ToString();
        miningText.text = DataManager.Instance.playerData.mining.ToString();
        avoidText.text = DataManager.Instance.playerData.avoid.ToString() + "%";
        luckText.text = DataManager.Instance.playerData.luck.ToString() + "%";
        healthText.text = DataManager.Instance.playerData.maxHp.ToString();
        // Bonus labels show total minus base stat, e.g. tDamage 25 with strength 20 shows (+5).
        weaponDamageText.text = "(+" + (DataManager.Instance.playerData.tDamage - DataManager.Instance.playerData.strength).ToString() + ")";
        armorDefenceText.text = "(+" + (DataManager.Instance.playerData.tDefence - DataManager.Instance.playerData.defence).ToString() + ")";
        miningPowerText.text = "(+" + (DataManager.Instance.playerData.tMining - DataManager.Instance.playerData.mining).ToString() + ")";
        armorAvoidText.text = "(+" + (DataManager.Instance.playerData.tAvoid - DataManager.Instance.playerData.avoid).ToString() + "%)";
        miningLuckText.text = "(+" + (DataManager.Instance.playerData.tLuck - DataManager.Instance.playerData.luck).ToString() + "%)";
        // HP bonus is printed in parentheses without a leading plus, e.g. tMaxHp 130 with maxHp
        // 100 shows (30).
        armorHealthText.text = "(" + (DataManager.Instance.playerData.tMaxHp - DataManager.Instance.playerData.maxHp).ToString() + ")";



        // With no points left, the HUD level-up flag is also cleared, so this refresh is where
        // that flag turns off after the last point is spent.
        if (DataManager.Instance.playerData.remainPoints > 0)
        {
            healthButton.interactable = true;
            strengthButton.interactable = true;
            defenseButton.interactable = true;
            miningButton.interactable = true;
            // Avoid and luck buttons stay off once the base stat reaches 40, even with points
            // left.
            avoidButton.interactable = DataManager.Instance.playerData.avoid < MAX_AVOID ? true : false;
            luckButton.interactable = DataManager.Instance.playerData.luck < MAX_LUCK ? true : false;
        }
        else
        {
            HudManager.Instance.ToggleLevelUpFlag(false);
            healthButton.interactable = false;
            strengthButton.interactable = false;
            defenseButton.interactable = false;
            miningButton.interactable = false;
            avoidButton.interactable = false;
            luckButton.interactable = false;
        }
    }

    private void GetCharacterSpecialSkill()
    {
        // Sets the portrait sprite and both skill descriptions per character type; a type not
        // listed leaves the previous values in place.
        switch (DataManager.Instance.playerData.characterType)
        {
            case PlayerType.SOLIDER:
                characterImage.sprite = soldierImage;
                specialSkill1Explain.text = DataManager.Instance.GetTranslation("SoliderSkill1");
                specialSkill2Explain.text = DataManager.Instance.GetTranslation("SoliderSkill2");
                break;
            case PlayerType.MINER:
                characterImage.sprite = minerImage;
                specialSkill1Explain.text = DataManager.Instance.GetTranslation("MinerSkill1");
                specialSkill2Explain.text = DataManager.Instance.GetTranslation("MinerSkill2");
                break;
            case PlayerType.EXPLORER:
                characterImage.sprite = explorerImage;
                specialSkill1Explain.text = DataManager.Instance.GetTranslation("ExplorerSkill1");
                specialSkill2Explain.text = DataManager.Instance.GetTranslation("ExplorerSkill2");
                break;
            case PlayerType.SNIPER:
                characterImage.sprite = sniperImage;
                specialSkill1Explain.text = DataManager.Instance.GetTranslation("SniperSkill1");
                specialSkill2Explain.text = DataManager.Instance.GetTranslation("SniperSkill2");
                break;
        }
    }

    public void OnBackButtonClick()
    {
        isStatOpened = false;
        // Restores the stat tab as the default before deactivating, so the next open starts on it.
        statPanel.SetActive(true);
        statDetailPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnStatButtonClick()
    {
        statButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        statDetailButton.color = new Color(0f, 0f, 0f, 0.392f);
        RefreshCharacterStat();
        statPanel.SetActive(true);
        statDetailPanel.SetActive(false);
    }

    public void OnStatDetailButtonClick()
    {
        statDetailButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        statButton.color = new Color(0f, 0f, 0f, 0.392f);
        // Detail labels are filled before the tab is shown, so it never appears with stale
        // figures.
        RefreshStatDetailPanel();
        statPanel.SetActive(false);
        statDetailPanel.SetActive(true);
    }

    public void OnHpUpButtonClick()
    {
        // With the quick slider on, the slider handles the spend; mode 5 is max HP in StatSlider's
        // mapping.
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(5);
        }
        else
        {
            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            // Nothing is spent when no points remain, but the refresh still runs to redraw labels
            // and buttons.
            if (DataManager.Instance.playerData.remainPoints > 0)
            {
                GameManager.Instance.ShowTranslationMessage("MaxHp10PointsIncreased");
                DataManager.Instance.playerData.remainPoints--;
                // One point adds 10 max HP, the same rate the slider uses.
                DataManager.Instance.playerData.maxHp += 10;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void OnStrengthUpButtonClick()
    {
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(0);
        }
        else
        {
            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            if (DataManager.Instance.playerData.remainPoints > 0)
            {
                GameManager.Instance.ShowTranslationMessage("StrengthLvUp");
                DataManager.Instance.playerData.remainPoints--;
                DataManager.Instance.playerData.strength++;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void OnDefenceUpButtonClick()
    {
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(1);
        }
        else
        {
            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            if (DataManager.Instance.playerData.remainPoints > 0)
            {
                GameManager.Instance.ShowTranslationMessage("DefenceLvUp");
                DataManager.Instance.playerData.remainPoints--;
                DataManager.Instance.playerData.defence++;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void OnMiningUpButtonClick()
    {
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(2);
        }
        else
        {
            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            if (DataManager.Instance.playerData.remainPoints > 0)
            {
                GameManager.Instance.ShowTranslationMessage("MiningLvUp");
                DataManager.Instance.playerData.remainPoints--;
                DataManager.Instance.playerData.mining++;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void OnAvoidUpButtonClick()
    {
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(3);
        }
        else
        {

            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            // The guard repeats the 40 cap, so a click cannot raise avoid past it even if the
            // button is enabled.
            if (DataManager.Instance.playerData.remainPoints > 0 && DataManager.Instance.playerData.avoid < MAX_AVOID)
            {
                GameManager.Instance.ShowTranslationMessage("AvoidLvUp");
                DataManager.Instance.playerData.remainPoints--;
                DataManager.Instance.playerData.avoid++;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void OnLuckUpButtonClick()
    {
        if (toggleQuickSlider.isOn)
        {
            ShowQuickStatSliderPanel(4);
        }
        else
        {
            SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

            // Same 40 cap as avoid, applied to luck.
            if (DataManager.Instance.playerData.remainPoints > 0 && DataManager.Instance.playerData.luck < MAX_LUCK)
            {
                GameManager.Instance.ShowTranslationMessage("LuckLvUp");
                DataManager.Instance.playerData.remainPoints--;
                DataManager.Instance.playerData.luck++;
                DataManager.Instance.SavePlayerData();
            }
            RefreshCharacterStat();
        }
    }

    public void RefreshStatDetailPanel()
    {
        strStat.text = DataManager.Instance.playerData.strength.ToString();
        // The equipment part is eDamage minus base strength, e.g. eDamage 30 with strength 20
        // shows 10; the percent and total come straight from player data.
        strEquip.text = (DataManager.Instance.playerData.eDamage - DataManager.Instance.playerData.strength).ToString();
        strInc.text = "+"+DataManager.Instance.playerData.pDamage.ToString()+"%";
        strTotal.text = DataManager.Instance.playerData.tDamage.ToString();

        defStat.text = DataManager.Instance.playerData.defence.ToString();
        defEquip.text = (DataManager.Instance.playerData.eDefence - DataManager.Instance.playerData.defence).ToString();
        defInc.text = "+" + DataManager.Instance.playerData.pDefence.ToString() + "%";
        defTotal.text = DataManager.Instance.playerData.tDefence.ToString();

        miningStat.text = (DataManager.Instance.playerData.mining).ToString();
        miningEquip.text = (DataManager.Instance.playerData.eMining - DataManager.Instance.playerData.mining).ToString();
        miningInc.text = "+" + DataManager.Instance.playerData.pMining.ToString() + "%";
        miningTotal.text = DataManager.Instance.playerData.tMining.ToString();

        avoidStat.text = (DataManager.Instance.playerData.avoid).ToString();
        avoidEquip.text = (DataManager.Instance.playerData.eAvoid - DataManager.Instance.playerData.avoid).ToString();
        avoidInc.text = "+" + DataManager.Instance.playerData.pAvoid.ToString() + "%";
        avoidTotal.text = DataManager.Instance.playerData.tAvoid.ToString();

        lukStat.text = (DataManager.Instance.playerData.luck).ToString();
        lukEquip.text = (DataManager.Instance.playerData.eLuck - DataManager.Instance.playerData.luck).ToString();
        lukInc.text = "+" + DataManager.Instance.playerData.pLuck.ToString() + "%";
        lukTotal.text = DataManager.Instance.playerData.tLuck.ToString();

        hpStat.text = (DataManager.Instance.playerData.maxHp).ToString();
        hpEquip.text = (DataManager.Instance.playerData.eMaxHp - DataManager.Instance.playerData.maxHp).ToString();
        hpInc.text = "+" + DataManager.Instance.playerData.pMaxHp.ToString() + "%";
        hpTotal.text = DataManager.Instance.playerData.tMaxHp.ToString();
    }

    public void ShowQuickStatSliderPanel(int mode)
    {
        quickSliderObject.SetActive(true);
        // Mode numbers follow StatSlider's mapping: 0 strength, 1 defence, 2 mining, 3 avoid, 4
        // luck, 5 max HP.
        sliderStatPanel.ShowExchanger(mode);
    }

    public void OnStatSliderCanceled()
    {
        quickSliderObject.SetActive(false);
    }

    public void OnStatSliderConfirmed()
    {
        // Redraws with the new stat and point balance the slider has already saved, then hides the
        // slider.
        RefreshCharacterStat();
        quickSliderObject.SetActive(false);
    }
}
