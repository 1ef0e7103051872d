/*
 * Runs the drone scene: buying the drone for a fixed coin price, then raising its level through
 * paid, chance-based upgrades. Start creates a message holder, pauses the game and shows either
 * the manual panel or the upgrade panel depending on ownership. An upgrade click charges the price
 * and starts the OnInchanting coroutine, which animates a progress bar and then rolls for success.
 * The result button applies any level gain and saves it. Each failure adds one percent to the next
 * attempt until a success resets the bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Collections;

public class MineDronePanel : MonoBehaviour
{
    #region Variables
    [Header("Common")]
    public GameObject purchaseButton;
    public GameObject upgradeButton;

    [Header("Manual")]
    public GameObject manualPanel;

    [Header("Upgrade")]
    public GameObject upgradePanel;
    public Text levelText;
    public Text playerPercentageText;
    public Text powerText;
    public Text playerMiningStatText;
    public Text fireRateText;
    public Text maxFireRateText;
    public Text reloadingTimeText;
    public Text maxReloadTimeText;
    public Text missileText;
    public Text maxMissileText;
    public Text ammoText;
    public Text maxAmmoText;
    public Text upgradePriceText;
    public Text upgradeSuccessPercentText;
    public Text upgradeUpgradeBonusText;
    public Text coinAmountText;

    [Header("Progressing")]
    public GameObject enchantPanel;
    public Text progressingText;
    public Image progressBar;

    [Header("Result")]
    public GameObject resultPanel;
    public Text resultText;
    public Image resultImage;
    public Sprite successDrone;
    public Sprite failDrone;

    /// <summary>
    /// Parent for messages shown while this scene is open. Its children are moved back to
    /// GameManager.originMsgHolder when the scene is left.
    /// </summary>
    private Transform textHolder;
    /// <summary>
    /// Upgrade price set by RefreshMinerDroneStat and read again by the upgrade click.
    /// </summary>
    private long price;
    /// <summary>
    /// 1 after a success and 2 after a failure; read by the result button.
    /// </summary>
    private int enchantResult;
    /// <summary>
    /// Bonus percent gained from consecutive failures; reset on success.
    /// </summary>
    private int enchantChanceFactor;
    private int DRONE_PRICE = 500000;
    #endregion Variables

    #region MonoBehaviourFunc
    void Start()
    {
        GameObject message = new GameObject("TextHolder");
        message.transform.SetParent(transform);
        textHolder = message.transform;
        // Routes GameManager messages into this scene's holder until OnBackButtonClick moves them
        // back.
        GameManager.Instance.messageHolder = textHolder; // Refresh Message Holder

        GameManager.isSceneOpen = true;
        GameManager.isPaused = true;
        enchantPanel.SetActive(false);
        resultPanel.SetActive(false);

        ShowMineDronePanel();

        enchantChanceFactor = 0;
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape on the result panel applies the result. While only the progress panel is up,
        // Escape is ignored. Otherwise it leaves the scene.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (resultPanel.activeSelf)
            {
                OnEnchantResultButtonClick();
            }
            else if (!enchantPanel.activeSelf)
            {
                OnBackButtonClick();
            }
        }
    }

    private void ShowMineDronePanel()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        if (DataManager.Instance.minerDroneData.hasDrone == 1)
            ShowDroneUpgradePanel();
        else
            ShowDroneManualPanel();
    }

    private void ShowDroneManualPanel()
    {
        manualPanel.SetActive(true);
        upgradePanel.SetActive(false);
        purchaseButton.SetActive(true);
    }
    #endregion MonoBehaviourFunc

    /// <summary>
    /// Deducts 500000 coin and sets the drone as owned at level 1, both in DataManager and in
    /// PlayerPrefs, then switches to the upgrade view.
    /// </summary>
    public void OnPurchaseDroneButtonClick()
    {
        if (DataManager.Instance.playerData.coin >= DRONE_PRICE)
        {
            GameManager.Instance.UseCoin(DRONE_PRICE);
            coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

            DataManager.Instance.minerDroneData.hasDrone = 1;
            DataManager.Instance.minerDroneData.level = 1;

            PlayerPrefs.SetInt("MinerDroneOwn", 1);
            PlayerPrefs.SetInt("MinerDroneLevel", 1);
            GameManager.Instance.ShowMessage(DataManager.Instance.GetTranslation("BuyMinerDroneComplete"));

            HudManager.Instance.SetMinerDrone(true);

            ShowDroneUpgradePanel();
        }
        else
        {
            GameManager.Instance.ShowMessage(DataManager.Instance.GetTranslation("NotEnoughCoin"));
        }
    }

    private void ShowDroneUpgradePanel()
    {
        manualPanel.SetActive(false);
        upgradePanel.SetActive(true);
        purchaseButton.SetActive(false);
        upgradeButton.SetActive(true);
        RefreshMinerDroneStat();
    }

    private void RefreshMinerDroneStat()
    {
        levelText.text = DataManager.Instance.minerDroneData.level.ToString();
        playerPercentageText.text = DataManager.Instance.minerDroneData.level.ToString() + "%";
        powerText.text = DataManager.Instance.minerDroneData.miningPower.ToString();
        playerMiningStatText.text = DataManager.Instance.playerData.mining.ToString();
        fireRateText.text = DataManager.Instance.minerDroneData.fireRate.ToString("N2");
        // Level 99 is the cap. Stats show MAX and the upgrade button is hidden.
        maxFireRateText.text = DataManager.Instance.minerDroneData.level >= 99 ? "MAX" : DataManager.Instance.GetTranslation("MinerDroneSeconds");
        reloadingTimeText.text = DataManager.Instance.minerDroneData.reloadTime.ToString("N2");
        maxReloadTimeText.text = DataManager.Instance.minerDroneData.level >= 99 ? "MAX" : DataManager.Instance.GetTranslation("MinerDroneSeconds");
        missileText.text = DataManager.Instance.minerDroneData.maxMissile.ToString();
        maxMissileText.text = DataManager.Instance.minerDroneData.level >= 99 ? "MAX" : string.Empty;
        ammoText.text = DataManager.Instance.minerDroneData.maxAmmo.ToString();
        maxAmmoText.text = DataManager.Instance.minerDroneData.level >= 99 ? "MAX" : string.Empty;
        if (DataManager.Instance.minerDroneData.level >= 99)
        {
            upgradePriceText.text = DataManager.Instance.GetTranslation("Max");
            upgradeSuccessPercentText.text = DataManager.Instance.GetTranslation("Max");
            upgradeUpgradeBonusText.text = DataManager.Instance.GetTranslation("Max");
            upgradeButton.SetActive(false);
        }
        else
        {
            // Price is level*30000, and the chance is 110 plus the bonus minus the level. For
            // example, level 20 after 2 failures costs 600000 at 92%. Any chance of 100 or more
            // always succeeds.
            price = DataManager.Instance.minerDroneData.level * 30000;
            upgradePriceText.text = "$" + Services.GetCommaString(price);
            upgradeSuccessPercentText.text = (110 + enchantChanceFactor - DataManager.Instance.minerDroneData.level).ToString() + "%";
            upgradeUpgradeBonusText.text = "+" + enchantChanceFactor.ToString() + "%";

            // The upgrade button is disabled while the price exceeds the player's coin.
            if (price <= DataManager.Instance.playerData.coin)
                upgradeButton.GetComponent<Button>().interactable = true;
            else
                upgradeButton.GetComponent<Button>().interactable = false;
        }

        // Refreshes the drone object in the scene so it matches the updated data.
        GameObject.FindObjectOfType<MinerDrone>().RefreshDrone();
    }

    public void OnBackButtonClick()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();
        // Messages are moved back in reverse order so reparenting does not shift indices still to
        // be visited.
        for (int i = textHolder.childCount - 1; i >= 0; i--)
        {
            textHolder.GetChild(i).transform.SetParent(GameManager.Instance.originMsgHolder);
        }
        GameManager.isPaused = false;
        SceneManager.UnloadSceneAsync("UIMineDronePanel");
        GameManager.isSceneOpen = false;
    }

    public void OnDroneUpgradeButtonClick()
    {
        if (DataManager.Instance.playerData.coin >= price)
        {
            // Coin is spent and player data saved before the roll, so the charge stays whatever
            // the outcome.
            GameManager.Instance.UseCoin(price);
            coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
            DataManager.Instance.SavePlayerData();
            StartCoroutine("OnInchanting");
        }
    }

    IEnumerator OnInchanting()
    {
        enchantPanel.SetActive(true);
        int loop = 0;
        // Counts from 0 to 100 in 101 steps with a short wait between each before rolling.
        while (loop <= 100)
        {
            progressingText.text = loop.ToString();
            progressBar.fillAmount = loop / 100f;
            loop++;
            yield return new WaitForSeconds(0.01f);
        }

        // Uses the same formula as the displayed chance; the upgrade succeeds when a roll from 0
        // to 99 is below it.
        int percent = 110 + enchantChanceFactor - DataManager.Instance.minerDroneData.level;
        int success = Random.Range(0, 100);
        if (success < percent)
        {
            InchantSuccess();
        }
        else
        {
            InchantFail();
        }
    }

    /// <summary>
    /// The level rises only here, when the player acknowledges the result. It is written to
    /// PlayerPrefs even after a failure, when it is unchanged.
    /// </summary>
    public void OnEnchantResultButtonClick()
    {
        if (enchantResult == 1)
        {
            DataManager.Instance.minerDroneData.level++;
        }
        PlayerPrefs.SetInt("MinerDroneLevel", DataManager.Instance.minerDroneData.level);
        RefreshMinerDroneStat();
        resultPanel.SetActive(false);
        enchantPanel.SetActive(false);
    }

    private void InchantSuccess()
    {
        enchantChanceFactor = 0;
        enchantResult = 1;
        resultText.text = DataManager.Instance.GetTranslation("InchantSuccess");
        resultImage.sprite = successDrone;
        resultPanel.SetActive(true);
    }

    private void InchantFail()
    {
        // Each failure raises the next attempt's chance by one percent.
        enchantChanceFactor++;
        enchantResult = 2;
        resultText.text = DataManager.Instance.GetTranslation("InchantFail");
        resultImage.sprite = failDrone;
        resultPanel.SetActive(true);
    }
}
