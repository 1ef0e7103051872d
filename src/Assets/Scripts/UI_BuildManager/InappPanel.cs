/*
 * Drives the in-app purchase panel. Each buy-button handler passes its click to one purchase call
 * on the IAPManager singleton. RefreshInappPanel redraws the panel: it sets every price label from
 * fixed strings chosen by whether the configured language is exactly "Korean", and uses
 * IAPManager's receipt checks to disable bought products and show their sold-out overlays. The
 * panel is shown and hidden through the CanvasGroup on the same GameObject rather than by
 * activating it, so opening and closing each change alpha and raycast blocking together.
 * ShowResultPanel and OnConfirmButtonClick show and dismiss a translated result message, and the
 * panel refreshes when the message is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class InappPanel : MonoBehaviour
{
    /// <summary>
    /// One purchase button per product. RefreshInappPanel makes a button non-interactable once
    /// IAPManager reports a receipt for its product.
    /// </summary>
    public Button bannerButton;
    public Button taxiRevivalButton;
    public Button passiveCoinExpButton;
    public Button unlimitedRevivalButton;
    public Button maxMinerDroneButton;
    public Button billion5Button;
    public Button billionButton;
    public Button halfBillionButton;
    public Button millionButton;
    public Button donateButton;
    public Button donateBeerChipsButton;
    public Button donateHappyMealButton;
    public Button everydayStatButton;
    public Button maxDragonButton;

    /// <summary>
    /// Sold-out overlays, each paired with the button of the same prefix. An overlay is active
    /// exactly when its button is disabled.
    /// </summary>
    public GameObject bannerSoldOut;
    public GameObject taxiRevivalSoldOut;
    public GameObject passiveCoinExpSoldOut;
    public GameObject unlimitedRevivalSoldOut;
    public GameObject maxMinerDroneSoldOut;
    public GameObject billion5SoldOut;
    public GameObject billionSoldOut;
    public GameObject halfBillionSoldOut;
    public GameObject millionSoldOut;
    public GameObject donateSoldOut;
    public GameObject donateBeerChipsSoldOut;
    public GameObject donateHappyMealSoldOut;
    public GameObject everydayStatSoldOut;
    public GameObject maxDragonSoldOut;

    /// <summary>
    /// Result popup. It is hidden on open and on confirm, and shown only by ShowResultPanel.
    /// </summary>
    public GameObject inappResultPanel;
    public Text messageText;
    /// <summary>
    /// Price labels, rewritten from hard-coded strings on every refresh and never read back.
    /// </summary>
    public Text bannerPriceText;
    public Text taxiRevivalPriceText;
    public Text passiveCoinExpPriceText;
    public Text unlimitedRevivalPriceText;
    public Text maxMinerDronePriceText;
    public Text billion5PriceText;
    public Text billionPriceText;
    public Text halfBillionPriceText;
    public Text millionPriceText;
    public Text donatePriceText;
    public Text donateBeerChipsPriceText;
    public Text donateHappyMealPriceText;
    public Text everydayStatPriceText;
    public Text maxDragonPriceText;

    /// <summary>
    /// Set true on open and false on close. This class never reads it.
    /// </summary>
    public bool isOpened;

    /// <summary>
    /// Handlers wired to the purchase buttons. Each only starts a purchase through IAPManager and
    /// does not refresh here, so the panel shows the new state only after RefreshInappPanel runs
    /// again, for example from OnConfirmButtonClick.
    /// </summary>
    public void OnPurchaseBannerButtonClick()
    {
        IAPManager.Instance.BuyCityMinerBannerFree();
    }

    public void OnPurchaseTaxiRevivalButtonClick()
    {
        IAPManager.Instance.BuyCityMinerTaxiRevivalFree();
    }

    public void OnPurchasePassiveCoinExpButtonClick()
    {
        IAPManager.Instance.BuyCityMinerPassiveCoinExp();
    }

    public void OnPurchaseUnlimitedRevivalButtonClick()
    {
        IAPManager.Instance.BuyCityMinerUnlimitedRevival();
    }

    public void OnPurchaseMaxMinerDroneButtonClick()
    {
        IAPManager.Instance.BuyCityMinerMaxMinerDrone();
    }

    public void OnPurchase5BillionButtonClick()
    {
        IAPManager.Instance.BuyCityMiner5Billion();
    }

    public void OnPurchaseBillionButtonClick()
    {
        IAPManager.Instance.BuyCityMinerBillion();
    }

    public void OnPurchaseHalfBillionButtonClick()
    {
        IAPManager.Instance.BuyCityMinerHalfBillion();
    }

    public void OnPurchaseMillionButtonClick()
    {
        IAPManager.Instance.BuyCityMinerMillion();
    }

    public void OnPurchaseDonateButtonClick()
    {
        IAPManager.Instance.BuyCityMinerDonate();
    }

    public void OnPurchaseDonateBeerChipsButtonClick()
    {
        IAPManager.Instance.BuyCityMinerDonateBeerChips();
    }

    public void OnPurchaseDonateHappyMealButtonClick()
    {
        IAPManager.Instance.BuyCityMinerDonateHappyMeal();
    }

    public void OnPurchaseEverydayStatButtonClick()
    {
        IAPManager.Instance.BuyCityMinerEverydayStat();
    }

    public void OnPurchaseMaxDragonButtonClick()
    {
        IAPManager.Instance.BuyCityMinerMaxDragon();
    }


    /// <summary>
    /// Clears any leftover result popup, makes the panel visible and clickable, and then refreshes
    /// prices and ownership. It needs a CanvasGroup on the same GameObject, because each
    /// GetComponent call looks it up again.
    /// </summary>
    public void OpenInappPanel()
    {
        isOpened = true;
        inappResultPanel.SetActive(false);
        // Both fields are set: alpha alone would show the panel but leave its buttons unable to
        // receive raycasts.
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().blocksRaycasts = true;


        RefreshInappPanel();
    }

    /// <summary>
    /// code is a translation key resolved through DataManager. Button states stay as they were
    /// until the popup is confirmed.
    /// </summary>
    public void ShowResultPanel(string code)
    {
        inappResultPanel.SetActive(true);
        messageText.text = DataManager.Instance.GetTranslation(code);
    }

    /// <summary>
    /// Refreshing after dismissal lets a purchase completed meanwhile appear as disabled and sold
    /// out.
    /// </summary>
    public void OnConfirmButtonClick()
    {
        inappResultPanel.SetActive(false);

        RefreshInappPanel();
    }

    /// <summary>
    /// Returns the same price text that RefreshInappPanel writes, looked up by product ID, with won
    /// strings for "Korean" and dollar strings otherwise. An ID matching none of the branches
    /// returns the empty string. For example, the million product with English selected gives
    /// "$2.4". Nothing in this class calls it, so its table must be kept in step with
    /// RefreshInappPanel by hand.
    /// </summary>
    private string GetForcePriceString(string productId)
    {
        string ProductPrice = string.Empty;

        // Only an exact match with "Korean" selects won prices. Every other language value falls
        // to the dollar branch.
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0)
        {
            if (productId.CompareTo(IAPManager.kProductIDNonConsumableBanner) == 0)
            {
                ProductPrice = "4,900원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableTaxiRevival) == 0)
            {
                ProductPrice = "4,900원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumablePassiveCoinExp) == 0)
            {
                ProductPrice = "4,900원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMaxMinerDrone) == 0)
            {
                ProductPrice = "4,900원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableUnlimitedRevival) == 0)
            {
                ProductPrice = "9,800원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumable5Billion) == 0)
            {
                ProductPrice = "49,000원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableBillion) == 0)
            {
                ProductPrice = "19,000원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableHalfBillion) == 0)
            {
                ProductPrice = "11,000원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMillion) == 0)
            {
                ProductPrice = "2,400원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonate) == 0)
            {
                ProductPrice = "9,800원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableEverydayStat) == 0)
            {
                ProductPrice = "9,800원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonateBeerChips) == 0)
            {
                ProductPrice = "29,000원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonateHappyMeal) == 0)
            {
                ProductPrice = "49,000원";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMaxDragon) == 0)
            {
                ProductPrice = "9,800원";
            }
        }
        else
        {
            // Lists the same products in the same order as the won branch, with dollar amounts.
            if (productId.CompareTo(IAPManager.kProductIDNonConsumableBanner) == 0)
            {
                ProductPrice = "$4.9";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableTaxiRevival) == 0)
            {
                ProductPrice = "$4.9";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumablePassiveCoinExp) == 0)
            {
                ProductPrice = "$4.9";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMaxMinerDrone) == 0)
            {
                ProductPrice = "$4.9";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableUnlimitedRevival) == 0)
            {
                ProductPrice = "$9.8";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumable5Billion) == 0)
            {
                ProductPrice = "$49";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableBillion) == 0)
            {
                ProductPrice = "$19";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableHalfBillion) == 0)
            {
                ProductPrice = "$11";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMillion) == 0)
            {
                ProductPrice = "$2.4";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonate) == 0)
            {
                ProductPrice = "$9.8";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableEverydayStat) == 0)
            {
                ProductPrice = "$9.8";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonateBeerChips) == 0)
            {
                ProductPrice = "$29";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableDonateHappyMeal) == 0)
            {
                ProductPrice = "$49";
            }
            else if (productId.CompareTo(IAPManager.kProductIDNonConsumableMaxDragon) == 0)
            {
                ProductPrice = "$9.8";
            }
        }

        return ProductPrice;
    }

    /// <summary>
    /// Makes three passes: price labels by language, button interactability, and sold-out overlays.
    /// Every product is handled in all three, so adding a product means adding a line in each pass.
    /// </summary>
    public void RefreshInappPanel()
    {
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0)
        {
            bannerPriceText.text        = "4,900원";
            taxiRevivalPriceText.text   = "4,900원";
            passiveCoinExpPriceText.text= "4,900원";
            maxMinerDronePriceText.text = "4,900원";
            unlimitedRevivalPriceText.text  = "9,800원";
            billion5PriceText.text          = "49,000원";
            billionPriceText.text           = "19,000원";
            halfBillionPriceText.text       = "11,000원";
            millionPriceText.text           = "2,400원";
            donatePriceText.text            = "9,800원";
            everydayStatPriceText.text      = "9,800원";
            donateBeerChipsPriceText.text   = "29,000원";
            donateHappyMealPriceText.text   = "49,000원";
            maxDragonPriceText.text = "9,800원";
        }
        else
        {
            bannerPriceText.text        = "$4.9";
            taxiRevivalPriceText.text   = "$4.9";
            passiveCoinExpPriceText.text= "$4.9";
            maxMinerDronePriceText.text = "$4.9";
            unlimitedRevivalPriceText.text  = "$9.8";
            billion5PriceText.text          = "$49";
            billionPriceText.text           = "$19";
            halfBillionPriceText.text       = "$11";
            millionPriceText.text           = "$2.4";
            donatePriceText.text            = "$9.8";
            everydayStatPriceText.text      = "$9.8";
            donateBeerChipsPriceText.text   = "$29";
            donateHappyMealPriceText.text   = "$49";
            maxDragonPriceText.text = "$9.8";
        }

        // A button stays clickable only while no receipt exists, so each product can be bought
        // once from this panel.
        bannerButton.interactable        = !IAPManager.Instance.HasReceiptBanner();
        taxiRevivalButton.interactable   = !IAPManager.Instance.HasReceiptTaxiRevival();
        passiveCoinExpButton.interactable= !IAPManager.Instance.HasReceiptPassiveCoinExp();
        unlimitedRevivalButton.interactable= !IAPManager.Instance.HasReceiptUnlimitedRevival();
        maxMinerDroneButton.interactable = !IAPManager.Instance.HasReceiptMaxMinerDrone();
        billion5Button.interactable = !IAPManager.Instance.HasReceipt5Billion();
        billionButton.interactable = !IAPManager.Instance.HasReceiptBillion();
        halfBillionButton.interactable = !IAPManager.Instance.HasReceiptHalfBillion();
        millionButton.interactable = !IAPManager.Instance.HasReceiptMillion();
        donateButton.interactable = !IAPManager.Instance.HasReceiptDonate();
        donateBeerChipsButton.interactable = !IAPManager.Instance.HasReceiptDonateBeerChips();
        donateHappyMealButton.interactable = !IAPManager.Instance.HasReceiptDonateHappyMeal();
        everydayStatButton.interactable = !IAPManager.Instance.HasReceiptEverydayStat();
        maxDragonButton.interactable = !IAPManager.Instance.HasReceiptMaxDragon();

        // Each overlay takes the same receipt check as its button, negated there, so a bought
        // product shows a disabled button under its overlay.
        bannerSoldOut.SetActive(IAPManager.Instance.HasReceiptBanner());
        taxiRevivalSoldOut.SetActive(IAPManager.Instance.HasReceiptTaxiRevival());
        passiveCoinExpSoldOut.SetActive(IAPManager.Instance.HasReceiptPassiveCoinExp());
        unlimitedRevivalSoldOut.SetActive(IAPManager.Instance.HasReceiptUnlimitedRevival());
        maxMinerDroneSoldOut.SetActive(IAPManager.Instance.HasReceiptMaxMinerDrone());
        billion5SoldOut.SetActive(IAPManager.Instance.HasReceipt5Billion());
        billionSoldOut.SetActive(IAPManager.Instance.HasReceiptBillion());
        halfBillionSoldOut.SetActive(IAPManager.Instance.HasReceiptHalfBillion());
        millionSoldOut.SetActive(IAPManager.Instance.HasReceiptMillion());
        donateSoldOut.SetActive(IAPManager.Instance.HasReceiptDonate());
        donateBeerChipsSoldOut.SetActive(IAPManager.Instance.HasReceiptDonateBeerChips());
        donateHappyMealSoldOut.SetActive(IAPManager.Instance.HasReceiptDonateHappyMeal());
        everydayStatSoldOut.SetActive(IAPManager.Instance.HasReceiptEverydayStat());
        maxDragonSoldOut.SetActive(IAPManager.Instance.HasReceiptMaxDragon());
    }

    /// <summary>
    /// Clears the flag, plays the click sound and hides the panel through the CanvasGroup. The
    /// GameObject stays active, so its buttons keep their state until the next open refreshes them.
    /// </summary>
    public void OnCloseButtonClick()
    {
        isOpened = false;
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
