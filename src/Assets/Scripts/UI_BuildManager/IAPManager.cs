/*
 * Unity IAP store listener, kept as one instance that survives scene loads. It registers fourteen
 * product ids, all as non-consumable, and offers a Buy method and a HasReceipt method for each
 * one. Awake starts initialization; OnInitialized stores the controller and sets the package flags
 * from store receipts, so flags and receipt checks read before that callback are false.
 * ProcessPurchase applies each completed purchase by setting a flag, changing drone or dragon
 * data, or adding coins, then reports to an open InappPanel, and it returns Complete on every
 * path.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

// 인앱 결제 관리자 (Unity IAP). 상품은 모두 비소모성: 스토어의 영수증이 구매 여부를 정한다.
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject.
    /// </summary>
    public static IAPManager Instance;

    /// <summary>
    /// Null until OnInitialized runs; IsInitialized needs both this and the extension provider.
    /// </summary>
    private IStoreController m_StoreController;          // Reference to the Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // Reference to store-specific Purchasing subsystems.

    // General product identifiers, as registered on the store dashboards
    public static string kProductIDNonConsumableBanner = "cityminer_banner_free";
    public static string kProductIDNonConsumableTaxiRevival = "cityminer_taxi_revival_free";
    public static string kProductIDNonConsumablePassiveCoinExp = "cityminer_passive_coin_exp";
    public static string kProductIDNonConsumableUnlimitedRevival = "cityminer_unlimited_revival";
    public static string kProductIDNonConsumableMaxMinerDrone = "cityminer_max_miner_drone";
    public static string kProductIDNonConsumable5Billion = "cityminer_5billion";
    public static string kProductIDNonConsumableBillion = "cityminer_billion";
    public static string kProductIDNonConsumableHalfBillion = "cityminer_half_billion";
    public static string kProductIDNonConsumableMillion = "cityminer_million";
    public static string kProductIDNonConsumableDonate = "cityminer_donate";
    public static string kProductIDNonConsumableDonateBeerChips = "cityminer_donate_beer_chips";
    public static string kProductIDNonConsumableDonateHappyMeal = "cityminer_donate_happy_meal";
    public static string kProductIDNonConsumableEverydayStat = "cityminer_everyday_stat";
    public static string kProductIDNonConsumableMaxDragon = "cityminer_max_dragon";

    // 구매한 패키지 (스토어 영수증 또는 완료된 결제로만 켜진다)
    public bool inappBanner;            // 광고 제거
    public bool inappVideo;             // 택시, 부활 무료 (동영상 광고 없이)
    public bool inappUnlimitedRevival;  // 무제한 부활 (스탯, 캐릭터 초기화)
    public bool inappPassiveCoinExp;    // 코인, 경험치 +50%
    public bool inappEverydayStat;      // 매일 스탯 보상
    public bool inappMaxMinerDrone;     // 최고 레벨 마이너 드론

    void Awake()
    {
        // The return after Destroy keeps a duplicate from starting a second store initialization.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        // Kept across scene loads so the flags and the store controller stay available in every
        // scene.
        DontDestroyOnLoad(gameObject);

        // 다른 매니저들이 Start에서 구매 여부를 읽으므로 먼저 스토어에 연결한다
        if (m_StoreController == null)
        {
            // InitializePurchasing also returns early once it is initialized, so this check and
            // that one together cover repeated calls.
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Each product id below is added with its type; the result arrives later through this
        // listener, not from this method.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProductIDNonConsumableBanner, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableTaxiRevival, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumablePassiveCoinExp, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableUnlimitedRevival, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableMaxMinerDrone, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumable5Billion, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableBillion, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableHalfBillion, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableMillion, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableDonate, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableDonateBeerChips, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableDonateHappyMeal, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableEverydayStat, ProductType.NonConsumable);
        builder.AddProduct(kProductIDNonConsumableMaxDragon, ProductType.NonConsumable);

        // Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Both are set together in OnInitialized, so this is true only after a successful
        // initialization.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Each Buy method forwards its product id to BuyProductID; the result comes later through
    /// ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyCityMinerBannerFree()
    {
        BuyProductID(kProductIDNonConsumableBanner);
    }

    public void BuyCityMinerTaxiRevivalFree()
    {
        BuyProductID(kProductIDNonConsumableTaxiRevival);
    }

    public void BuyCityMinerPassiveCoinExp()
    {
        BuyProductID(kProductIDNonConsumablePassiveCoinExp);
    }

    public void BuyCityMinerUnlimitedRevival()
    {
        BuyProductID(kProductIDNonConsumableUnlimitedRevival);
    }

    public void BuyCityMinerMaxMinerDrone()
    {
        BuyProductID(kProductIDNonConsumableMaxMinerDrone);
    }

    public void BuyCityMiner5Billion()
    {
        BuyProductID(kProductIDNonConsumable5Billion);
    }

    public void BuyCityMinerBillion()
    {
        BuyProductID(kProductIDNonConsumableBillion);
    }

    public void BuyCityMinerHalfBillion()
    {
        BuyProductID(kProductIDNonConsumableHalfBillion);
    }

    public void BuyCityMinerMillion()
    {
        BuyProductID(kProductIDNonConsumableMillion);
    }

    public void BuyCityMinerDonate()
    {
        BuyProductID(kProductIDNonConsumableDonate);
    }

    public void BuyCityMinerDonateBeerChips()
    {
        BuyProductID(kProductIDNonConsumableDonateBeerChips);
    }

    public void BuyCityMinerDonateHappyMeal()
    {
        BuyProductID(kProductIDNonConsumableDonateHappyMeal);
    }

    public void BuyCityMinerEverydayStat()
    {
        BuyProductID(kProductIDNonConsumableEverydayStat);
    }

    public void BuyCityMinerMaxDragon()
    {
        BuyProductID(kProductIDNonConsumableMaxDragon);
    }

    /// <summary>
    /// Each HasReceipt method forwards its product id to HasReceipt, and is false until the store
    /// has initialized.
    /// </summary>
    public bool HasReceiptBanner()
    {
        return HasReceipt(kProductIDNonConsumableBanner);
    }

    public bool HasReceiptTaxiRevival()
    {
        return HasReceipt(kProductIDNonConsumableTaxiRevival);
    }

    public bool HasReceiptPassiveCoinExp()
    {
        return HasReceipt(kProductIDNonConsumablePassiveCoinExp);
    }

    public bool HasReceiptUnlimitedRevival()
    {
        return HasReceipt(kProductIDNonConsumableUnlimitedRevival);
    }

    public bool HasReceiptMaxMinerDrone()
    {
        return HasReceipt(kProductIDNonConsumableMaxMinerDrone);
    }

    public bool HasReceipt5Billion()
    {
        return HasReceipt(kProductIDNonConsumable5Billion);
    }

    public bool HasReceiptBillion()
    {
        return HasReceipt(kProductIDNonConsumableBillion);
    }

    public bool HasReceiptHalfBillion()
    {
        return HasReceipt(kProductIDNonConsumableHalfBillion);
    }

    public bool HasReceiptMillion()
    {
        return HasReceipt(kProductIDNonConsumableMillion);
    }

    public bool HasReceiptDonate()
    {
        return HasReceipt(kProductIDNonConsumableDonate);
    }

    public bool HasReceiptDonateBeerChips()
    {
        return HasReceipt(kProductIDNonConsumableDonateBeerChips);
    }

    public bool HasReceiptDonateHappyMeal()
    {
        return HasReceipt(kProductIDNonConsumableDonateHappyMeal);
    }

    public bool HasReceiptEverydayStat()
    {
        return HasReceipt(kProductIDNonConsumableEverydayStat);
    }

    public bool HasReceiptMaxDragon()
    {
        return HasReceipt(kProductIDNonConsumableMaxDragon);
    }

    private bool HasReceipt(string productId)
    {
        // Before initialization every product reads as not owned.
        if (!IsInitialized())
        {
            return false;
        }

        Product product = m_StoreController.products.WithID(productId);
        // WithID gives null for an id that was not registered, which also counts as no receipt.
        return product != null && product.hasReceipt;
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product the store lists as unavailable is refused here and reported as a failure.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Expect a response either through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                ShowResult("InappPurchaseFailed");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            ShowResult("InappPurchaseFailed");
        }
    }

    // 결과 메시지는 열려 있는 상점 패널에 보여준다
    void ShowResult(string code)
    {
        // If no InappPanel is found, the result appears only in the debug log.
        InappPanel inappPanel = FindObjectOfType<InappPanel>();
        if (inappPanel)
        {
            inappPanel.ShowResultPanel(code);
        }
    }

    // 스토어 영수증으로 패키지를 켠다 (재설치, 다른 기기에서도 복원)
    void RefreshInappFlags()
    {
        // Called only from OnInitialized, so receipts restore the packages on reinstall or on
        // another device.
        inappBanner = HasReceiptBanner();
        inappVideo = HasReceiptTaxiRevival();
        inappUnlimitedRevival = HasReceiptUnlimitedRevival();
        inappPassiveCoinExp = HasReceiptPassiveCoinExp();
        inappEverydayStat = HasReceiptEverydayStat();
        inappMaxMinerDrone = HasReceiptMaxMinerDrone();
    }

    void GainInappCoin(double amount)
    {
        // Coin is a double, which holds 5000000000 without overflow; the player data is saved at
        // once.
        DataManager.Instance.playerData.coin += amount;
        DataManager.Instance.SavePlayerData();
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Stored before RefreshInappFlags so that HasReceipt sees an initialized store.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        RefreshInappFlags();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logged; the controller stays null, so Buy reports failure and HasReceipt is false
        // until InitializePurchasing succeeds on a later call.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Product ids are matched with ordinal, case-sensitive comparison.
        string productId = args.purchasedProduct.definition.id;
        string resultCode = "InappPurchaseComplete";

        if (String.Equals(productId, kProductIDNonConsumableBanner, StringComparison.Ordinal))
        {
            // 켜기 전에 배너를 내린다 (켠 뒤에는 HideBannerView가 아무것도 하지 않는다)
            if (AdmobManager.instance != null && HudManager.Instance != null && HudManager.Instance.IsAdsOn())
            {
                AdmobManager.instance.HideBannerView();
            }
            inappBanner = true;
        }
        else if (String.Equals(productId, kProductIDNonConsumableTaxiRevival, StringComparison.Ordinal))
        {
            inappVideo = true;
        }
        else if (String.Equals(productId, kProductIDNonConsumablePassiveCoinExp, StringComparison.Ordinal))
        {
            inappPassiveCoinExp = true;
        }
        else if (String.Equals(productId, kProductIDNonConsumableUnlimitedRevival, StringComparison.Ordinal))
        {
            inappUnlimitedRevival = true;
        }
        else if (String.Equals(productId, kProductIDNonConsumableMaxMinerDrone, StringComparison.Ordinal))
        {
            inappMaxMinerDrone = true;
            // Sets the drone as owned at level 200 and shows it on the HUD when a HUD exists.
            DataManager.Instance.minerDroneData.hasDrone = 1;
            DataManager.Instance.minerDroneData.level = 200;
            if (HudManager.Instance != null)
            {
                HudManager.Instance.SetMinerDrone(true);
            }
        }
        else if (String.Equals(productId, kProductIDNonConsumableMaxDragon, StringComparison.Ordinal))
        {
            // The dragon has no package flag; owning it lives only in dragonData, set here to
            // level 99.
            DataManager.Instance.dragonData.hasDragon = 1;
            DataManager.Instance.dragonData.level = 99;
            if (HudManager.Instance != null)
            {
                HudManager.Instance.SetDragon(true);
            }
        }
        else if (String.Equals(productId, kProductIDNonConsumableEverydayStat, StringComparison.Ordinal))
        {
            inappEverydayStat = true;
            // 첫날 보상은 바로 (이후는 GameManager.Start가 지난 날짜만큼 준다)
            if (GameObject.Find("DialogPanel") && PlayerPrefs.GetString("EverydayStatLastRewardTime", "0") == "0")
            {
                DialogPanel.Instance.ShowEverydayStatRewardPanel(1);
            }
        }
        else if (String.Equals(productId, kProductIDNonConsumable5Billion, StringComparison.Ordinal))
        {
            // Each coin package adds its amount through GainInappCoin, which saves right away.
            GainInappCoin(5000000000);
        }
        else if (String.Equals(productId, kProductIDNonConsumableBillion, StringComparison.Ordinal))
        {
            GainInappCoin(1000000000);
        }
        else if (String.Equals(productId, kProductIDNonConsumableHalfBillion, StringComparison.Ordinal))
        {
            GainInappCoin(500000000);
        }
        else if (String.Equals(productId, kProductIDNonConsumableMillion, StringComparison.Ordinal))
        {
            GainInappCoin(1000000);
        }
        else if (String.Equals(productId, kProductIDNonConsumableDonate, StringComparison.Ordinal) ||
                 String.Equals(productId, kProductIDNonConsumableDonateBeerChips, StringComparison.Ordinal) ||
                 String.Equals(productId, kProductIDNonConsumableDonateHappyMeal, StringComparison.Ordinal))
        {
            // Donations change only the message shown.
            resultCode = "InappDonateComplete";
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productId));
            // An unknown id is logged and completed without a result message.
            return PurchaseProcessingResult.Complete;
        }

        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productId));
        ShowResult(resultCode);

        // Complete tells Unity IAP the purchase is fully handled, so the store does not keep it
        // pending.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id and the reason, then reports failure to the open shop panel.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        ShowResult("InappPurchaseFailed");
    }
}
