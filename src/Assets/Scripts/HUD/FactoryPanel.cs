/*
 * Shows the one factory chosen by playerData.factory in two tabs: product, with production time,
 * capacity and upgrade price, and storage, with a fill bar and a collect button. Its static
 * methods hold the production model that FactoryManagerPanel also uses. All saved state per
 * factory is three PlayerPrefs keys prefixed by the factory name, Level, Storage and Ticks, and a
 * factory counts as owned once its Ticks value is not empty. Production is lazy: ProduceMineral
 * turns the time since the saved tick count into whole minerals at each refresh, upgrade or
 * collect. ShowFactoryPanel must run first, since it sets the factory every other instance method
 * reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FactoryPanel : MonoBehaviour
{
    public Text title;
    public Text locationText;
    public Text levelText;
    public Image mineralImage;
    public Text mineralText;
    public Text coinAmountText;

    [Header("Mode")]
    public GameObject productPanel;
    public GameObject storagePanel;
    public Image productButton;
    public Image storageButton;

    [Header("Product")]
    public Text rateText;
    public Text stockText;
    public Text upgradePriceText;
    public Button upgradeButton;

    [Header("Storage")]
    public Text storageText;
    public Image storageBar;
    public Button collectButton;

    /// <summary>
    /// Set only by ShowFactoryPanel; RefreshFactory and the button handlers read it without a null
    /// check.
    /// </summary>
    private DataSheetFactory.Param factory;
    private FactoryMode factoryMode;
    private long price;
    /// <summary>
    /// The upgrade price grows linearly with the current level: level 3 costs 3 × 100000 = 300000
    /// coins.
    /// </summary>
    private int FACTORY_UPGRADE_PRICE = 100000;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }

    public void ShowFactoryPanel()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        GameManager.isUIOpen = true;
        GameManager.isPaused = true;

        // With no matching factory the panel closes at once and undoes the pause set just above.
        factory = DataManager.Instance.GetFactory(DataManager.Instance.playerData.factory);
        if (factory == null)
        {
            OnBackButtonClick();
            return;
        }

        // 퀘스트 보상으로 받은 공장은 처음 열 때 가동을 시작한다.
        if (!IsFactoryOwned(factory))
        {
            // Starts a factory at level 1 with empty storage, and starts its production clock now.
            PlayerPrefs.SetInt(factory.FactoryName + "Level", 1);
            PlayerPrefs.SetInt(factory.FactoryName + "Storage", 0);
            PlayerPrefs.SetString(factory.FactoryName + "Ticks", DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }

        SetProductMode();
    }

    public void SetProductMode()
    {
        factoryMode = FactoryMode.PRODUCT;

        // The lighter grey marks the active tab and the dark tint marks the other one;
        // SetStorageMode swaps them.
        productButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        storageButton.color = new Color(0.0f, 0.0f, 0.0f, 0.392f);

        RefreshFactory();
    }

    public void SetStorageMode()
    {
        factoryMode = FactoryMode.STORAGE;

        productButton.color = new Color(0.0f, 0.0f, 0.0f, 0.392f);
        storageButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);

        RefreshFactory();
    }

    private void RefreshFactory()
    {
        // Runs production first so the storage shown includes everything made since the last saved
        // tick count.
        int storage = ProduceMineral(factory);
        int level = PlayerPrefs.GetInt(factory.FactoryName + "Level", 1);
        int capacity = GetStorageCapacity(factory, level);

        title.text = DataManager.Instance.GetTranslation(factory.FactoryName);
        locationText.text = DataManager.Instance.GetTranslation(factory.Location);
        levelText.text = "Lv." + level.ToString();
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        ItemData mineral = DataManager.Instance.GetItemData(factory.Mineral);
        if (mineral)
        {
            mineralImage.sprite = mineral.image;
            mineralText.text = mineral.itemAlias;
        }

        productPanel.SetActive(factoryMode == FactoryMode.PRODUCT);
        storagePanel.SetActive(factoryMode == FactoryMode.STORAGE);

        if (factoryMode == FactoryMode.PRODUCT)
        {
            rateText.text = GetProductionTime(factory, level).ToString() + " " + DataManager.Instance.GetTranslation("Second");
            stockText.text = Services.GetCommaString(capacity);

            if (IsMaxLevel(factory, level))
            {
                upgradePriceText.text = DataManager.Instance.GetTranslation("Max");
                upgradeButton.interactable = false;
            }
            else
            {
                price = level * FACTORY_UPGRADE_PRICE;
                upgradePriceText.text = "$" + Services.GetCommaString((double)price);
                // The button is enabled only when the player can afford the price;
                // OnUpgradeButtonClick checks the coin again anyway.
                upgradeButton.interactable = price <= DataManager.Instance.playerData.coin;
            }
        }
        else
        {
            storageText.text = storage.ToString() + "/" + capacity.ToString();
            // Guarded so a capacity of 0 gives an empty bar instead of a division by zero.
            storageBar.fillAmount = capacity > 0 ? (float)storage / capacity : 0f;
            collectButton.interactable = storage > 0;
        }
    }

    public void OnUpgradeButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        int level = PlayerPrefs.GetInt(factory.FactoryName + "Level", 1);
        // Checked again here because the button state can be stale and the handler can be invoked
        // without it.
        if (IsMaxLevel(factory, level))
        {
            return;
        }

        price = level * FACTORY_UPGRADE_PRICE;
        if (DataManager.Instance.playerData.coin < price)
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
            return;
        }

        // 지금까지의 생산량은 이전 레벨로 계산해 둔다.
        ProduceMineral(factory);

        // Coins are spent before the level rises; both are then saved to disk together.
        GameManager.Instance.UseCoin(price);
        PlayerPrefs.SetInt(factory.FactoryName + "Level", level + 1);
        GameManager.Instance.ShowTranslationMessage("FactoryLevelUp");

        DataManager.Instance.SavePlayerData();
        PlayerPrefs.Save();

        RefreshFactory();
    }

    public void OnCollectButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // CollectMineral returns 0 both for empty storage and for an unknown mineral, so both
        // cases show the same message.
        if (CollectMineral(factory) == 0)
        {
            GameManager.Instance.ShowTranslationMessage("FactoryStorageEmpty");
            return;
        }

        DataManager.Instance.SaveItemData();
        PlayerPrefs.Save();

        RefreshFactory();
    }

    public void OnBackButtonClick()
    {
        // Undoes the pause and UI flags that ShowFactoryPanel set.
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;

        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        gameObject.SetActive(false);
        PlayerPrefs.Save();
    }

    #region Factory
    public static bool IsFactoryOwned(DataSheetFactory.Param param)
    {
        // Ownership rests only on the Ticks key, which ShowFactoryPanel writes the first time a
        // factory is opened.
        return PlayerPrefs.GetString(param.FactoryName + "Ticks", string.Empty).Length > 0;
    }

    /// <summary>
    /// 광물 하나를 만드는 데 걸리는 시간(초)
    /// </summary>
    public static int GetProductionTime(DataSheetFactory.Param param, int level)
    {
        // Time falls by RateUpgrade per level and then stops at RateMin: with RateInit 60,
        // RateUpgrade 5 and RateMin 20, level 5 gives 40 and level 10 gives 15, raised to 20. The
        // floor of 1 keeps the per-mineral tick count in ProduceMineral above zero.
        int time = param.RateInit - param.RateUpgrade * (level - 1);
        if (time < param.RateMin)
            time = param.RateMin;
        if (time < 1)
            time = 1;

        return time;
    }

    /// <summary>
    /// 창고에 쌓을 수 있는 광물 수
    /// </summary>
    public static int GetStorageCapacity(DataSheetFactory.Param param, int level)
    {
        // Capacity rises by StockUpgrade per level and stops at StockMax: with StockInit 100,
        // StockUpgrade 50 and StockMax 300, level 4 gives 250 and level 6 gives 350, lowered to
        // 300. There is no lower bound.
        int stock = param.StockInit + param.StockUpgrade * (level - 1);
        if (stock > param.StockMax)
            stock = param.StockMax;

        return stock;
    }

    public static bool IsMaxLevel(DataSheetFactory.Param param, int level)
    {
        // A level is the last one when the next level brings neither a shorter time nor a larger
        // capacity. With the example numbers above, level 9 is max: its time is already at 20, and
        // capacity stopped at 300 from level 5.
        return GetProductionTime(param, level + 1) >= GetProductionTime(param, level)
            && GetStorageCapacity(param, level + 1) <= GetStorageCapacity(param, level);
    }

    /// <summary>
    /// 마지막 기록 이후 만든 광물을 창고에 넣고, 창고의 광물 수를 돌려준다.
    /// </summary>
    public static int ProduceMineral(DataSheetFactory.Param param)
    {
        int storage = PlayerPrefs.GetInt(param.FactoryName + "Storage", 0);
        // Level defaults to 0 here, not 1 as elsewhere, so a factory with ticks but no saved Level
        // produces nothing.
        int level = PlayerPrefs.GetInt(param.FactoryName + "Level", 0);
        string ticks = PlayerPrefs.GetString(param.FactoryName + "Ticks", string.Empty);
        if (ticks.Length == 0 || level <= 0)
        {
            return storage;
        }

        long now = DateTime.Now.Ticks;
        long last;
        // An unreadable tick count, or one in the future after the clock was moved back, is
        // replaced by now, so nothing is produced this time and the baseline restarts.
        if (!long.TryParse(ticks, out last) || last > now)
        {
            last = now;
        }

        int capacity = GetStorageCapacity(param, level);
        long productTicks = TimeSpan.TicksPerSecond * GetProductionTime(param, level);
        // Integer division keeps only whole minerals: at 30 seconds each, 100 seconds give 3, and
        // the baseline moves on by 90 seconds so the other 10 carry into the next call.
        long produced = (now - last) / productTicks;

        // When storage would fill, the baseline jumps to now, so time spent full is not banked for
        // later.
        if (storage + produced >= capacity)
        {
            // 창고가 차면 더 만들지 않는다.
            storage = capacity;
            last = now;
        }
        else
        {
            // The cast fits in an int because storage plus produced is below capacity here.
            storage += (int)produced;
            last += produced * productTicks;
        }

        // Only written to PlayerPrefs; callers call PlayerPrefs.Save to keep it on disk.
        PlayerPrefs.SetInt(param.FactoryName + "Storage", storage);
        PlayerPrefs.SetString(param.FactoryName + "Ticks", last.ToString());

        return storage;
    }

    /// <summary>
    /// 창고의 광물을 가방으로 옮기고, 옮긴 광물 수를 돌려준다.
    /// </summary>
    public static int CollectMineral(DataSheetFactory.Param param)
    {
        // Producing first means the collection includes everything made up to this moment.
        int storage = ProduceMineral(param);
        ItemData mineral = DataManager.Instance.GetItemData(param.Mineral);
        // With no item data for the mineral, nothing is collected and the storage is left as it
        // is.
        if (storage <= 0 || mineral == null)
        {
            return 0;
        }

        GameManager.Instance.GainItem(mineral, storage);
        // Empties storage but leaves Ticks alone, since ProduceMineral has just moved it forward.
        PlayerPrefs.SetInt(param.FactoryName + "Storage", 0);

        return storage;
    }
    #endregion Factory
}
