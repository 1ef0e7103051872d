/*
 * Shows the player's minerals in a grid and sells them, either one kind at a time or all at once.
 * ShowSellPanel pauses the game and builds the grid through LoadMinerals, which reuses slot
 * objects and applies lock marks stored in PlayerPrefs. Clicking a slot either toggles its lock
 * or, when the slot is unlocked, opens the mineral viewer. The sell action there hands the shared
 * currentItemData to the exchange viewer, and its confirm event reloads the grid. Escape and the
 * back button close layers from the innermost outward, and leaving saves PlayerPrefs so lock flags
 * persist.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SellPanel : MonoBehaviour {

    public Text title;
    public RectTransform scrollViewTransform;
    public GameObject slotMineralPrefab;
    public GameObject sellViewer;
    public ViewerMineral mineralViewer;
    public ViewerExchange exchangeViewer;

    public GameObject sellWarningViewer;

    public Text coinAmountText;

    public Image sellAllButton;
    public Image lockButton;

    /// <summary>
    /// The item the next sell action applies to. It is set on a slot click, and it is also
    /// overwritten while RefreshLockedMinerals walks the slots.
    /// </summary>
    private ItemData currentItemData;
    /// <summary>
    /// When true, slot clicks toggle locks instead of opening the sell viewer.
    /// </summary>
    private bool lockedMode;

    /// <summary>
    /// Owned minerals in display order; after LoadMinerals, entry i matches child i of the scroll
    /// content.
    /// </summary>
    private List<ItemData> sortingItems = new List<ItemData>();
    private ItemDataNameComparaer comparaer = new ItemDataNameComparaer();

    /// <summary>
    /// Slot tints: locked slots are drawn at 0.3 alpha and unlocked slots at 0.9.
    /// </summary>
    private Color unlockedImage = new Color(1f, 1f, 1f, 0.9f);
    private Color lockedImage = new Color(1f, 1f, 1f, 0.3f);

    void Update() {
        // Each press closes only the topmost layer, in this order: the warning, the exchange
        // viewer, the mineral viewer, then the panel itself.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (sellWarningViewer.activeSelf) {
                sellWarningViewer.SetActive(false);
            }
            else if (exchangeViewer.gameObject.activeSelf) {
                exchangeViewer.OnCancelButtonClick();
            }
            else if (mineralViewer.gameObject.activeSelf) {
                mineralViewer.OnCancelButtonClick();
            }
            else {
                OnBackButtonClick();
            }
        }
    }

    public void ShowSellPanel() {
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
        sellWarningViewer.SetActive(false);
        GameManager.isUIOpen = true;
        GameManager.isPaused = true;
        if (HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.HideBannerView();
        }
        title.text = DataManager.Instance.GetTranslation("InventoryMineral");
        LoadMinerals();
    }

    public void OnToggleLockedMode() {
        lockedMode = !lockedMode;
        if (lockedMode) {
            lockButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        }
        else {
            lockButton.color = new Color(0f, 0f, 0f, 0.392f);
        }
    }

    private void LoadMinerals() {
        // Only minerals with a positive amount are listed, so kinds with none left drop out on
        // every reload.
        sortingItems.Clear();
        for (int i = 0; i < DataManager.Instance.items.Length; i++) {
            if (DataManager.Instance.items[i].category == ItemCategory.MINERAL &&
                DataManager.Instance.items[i].amount > 0) {
                sortingItems.Add(DataManager.Instance.items[i]);
            }
        }

        sortingItems.Sort(comparaer);

        // Slots beyond the new count are hidden rather than destroyed, so later loads can reuse
        // them.
        for (int i = sortingItems.Count; i < scrollViewTransform.childCount; i++) {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < sortingItems.Count; i++) {
            if (i < scrollViewTransform.childCount) {
                GameObject slot = scrollViewTransform.GetChild(i).gameObject;
                slot.SetActive(true);
                slot.GetComponent<SlotDefault>().SetSlotAttr(sortingItems[i]);
            }
            else {
                // The click listener is added only when a slot is created; reused slots keep the
                // listener from then, and adding it again would fire the handler twice per click.
                GameObject newSlot = Instantiate(slotMineralPrefab, scrollViewTransform);
                newSlot.GetComponent<SlotDefault>().SetSlotAttr(sortingItems[i]);
                newSlot.GetComponent<Button>().onClick.AddListener(OnMineralSlotClickEventListener);
            }
        }

        // Runs over every child, hidden ones included, so their tint is updated too.
        RefreshLockedMinerals();

        ResizingScrollViewer(sortingItems.Count);
    }

    private void RefreshLockedMinerals() {
        int childCount = scrollViewTransform.childCount;
        for (int i = 0; i < childCount; i++) {
            currentItemData = scrollViewTransform.GetChild(i).GetComponent<SlotDefault>().GetItemData();
            // A mineral is locked when its name plus "Locked" holds 1 in PlayerPrefs; a missing
            // key reads as 0, which means unlocked. The slot's fourth child is the lock marker.
            if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1) {
                scrollViewTransform.GetChild(i).gameObject.GetComponent<Image>().color = lockedImage;
                scrollViewTransform.GetChild(i).transform.GetChild(3).gameObject.SetActive(true);
            }
            else {
                scrollViewTransform.GetChild(i).gameObject.GetComponent<Image>().color = unlockedImage;
                scrollViewTransform.GetChild(i).transform.GetChild(3).gameObject.SetActive(false);
            }
        }
    }

    private void ResizingScrollViewer(int childCount) {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;

        // Integer division rounds up to whole rows of six. For example, 13 minerals give (13+5)/6
        // = 3 rows, so the height is 3×300 + 2×15 + 20 = 950. With 0 minerals the formula gives 5
        // and with 7 it gives 635, and both are raised to 680.
        int result = (childCount + 5) / 6;
        int newSize = (result * 300) + ((result - 1) * 15) + 20;
        if (newSize < 680) {
            newSize = 680;
        }
        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, newSize);
    }

    public void OnBackButtonClick() {
        GameManager.isPaused = false;
        GameManager.isUIOpen = false; 
        if (HudManager.Instance.IsAdsOn()) {
            AdmobManager.instance.ShowBannerView();
        }
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        mineralViewer.gameObject.SetActive(false);
        exchangeViewer.gameObject.SetActive(false);
        gameObject.SetActive(false);
        // Writes to disk the lock flags that were set with PlayerPrefs.SetInt while the panel was
        // open.
        PlayerPrefs.Save();
    }

    private void CleanSlots() {
        for (int i = scrollViewTransform.childCount - 1; i >= 0; i--) {
            Destroy(scrollViewTransform.GetChild(i).gameObject);
        }
        scrollViewTransform.DetachChildren();
    }

    public void OnMineralSlotClickEventListener() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        // The shared listener receives no argument, so the clicked slot is taken from the event
        // system's current selection.
        GameObject currentSlot = EventSystem.current.currentSelectedGameObject;
        if (currentSlot) {
            currentItemData = currentSlot.GetComponent<SlotDefault>().GetItemData();
            if (lockedMode) {
                if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1) {
                    PlayerPrefs.SetInt(currentItemData.name + "Locked", 0);
                    currentSlot.GetComponent<Image>().color = unlockedImage;
                    currentSlot.transform.GetChild(3).gameObject.SetActive(false);
                }
                else {
                    PlayerPrefs.SetInt(currentItemData.name + "Locked", 1);
                    currentSlot.GetComponent<Image>().color = lockedImage;
                    currentSlot.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
            else {
                if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1) {
                    GameManager.Instance.ShowTranslationMessage("UnlockFirst");
                }
                else {
                    // The sell viewer is shown and hidden through its CanvasGroup alpha and
                    // raycast blocking, not by deactivating it.
                    sellViewer.GetComponent<CanvasGroup>().alpha = 1f;
                    sellViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    // Removing before adding means the handler is never registered twice, however
                    // many slots are opened.
                    mineralViewer.OnCancelButtonEvent -= OnCancelButtonClick;
                    mineralViewer.OnCancelButtonEvent += OnCancelButtonClick;
                    mineralViewer.gameObject.SetActive(true);
                    mineralViewer.ShowSellMineral(currentItemData);
                }
            }
        }
    }

    public void OnSellAllButtonClick() {
        // Sell-all leaves locked mode and restores the unlocked button color before asking for
        // confirmation.
        lockedMode = false;
        lockButton.color = new Color(0f, 0f, 0f, 0.392f);
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        // sortingItems reflects the last LoadMinerals call; with no minerals the warning is
        // skipped.
        if (sortingItems.Count == 0) {
            GameManager.Instance.ShowTranslationMessage("NoSellMinerals");
            return;
        }
        sellWarningViewer.SetActive(true);
    }

    public void OnAcceptSellAllMinerals() {
        int sellCoin = 0;
        for (int i = 0; i < sortingItems.Count; i++) {
            ItemData item = sortingItems[i];
            // Locked minerals are skipped. Each other kind pays amount times price; for example,
            // 12 at 35 gives 420, passed to GainCoinExp with 0 as its second argument. UseItem
            // then receives the whole amount.
            if (PlayerPrefs.GetInt(item.name + "Locked", 0) == 0) {
                sellCoin = item.amount * item.price;
                GameManager.Instance.GainCoinExp(sellCoin, 0);
                GameManager.Instance.UseItem(item, item.amount);
                coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
            }
        }
        // The grid is rebuilt from the new amounts only after the loop, so sortingItems isn't
        // changed while it is being iterated.
        LoadMinerals();
        sellWarningViewer.SetActive(false);
    }

    public void OnCancelSellAllMinerals() {
        sellWarningViewer.SetActive(false);
    }

    public void OnSellButtonClick() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        // Handlers are removed and then re-added so repeated sells don't stack duplicate
        // subscriptions on the exchange viewer.
        exchangeViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
        exchangeViewer.OnConfirmButtonEvent += OnConfirmButtonClick;
        exchangeViewer.OnCancelButtonEvent -= OnExchangeCancelButtonClick;
        exchangeViewer.OnCancelButtonEvent += OnExchangeCancelButtonClick;
        mineralViewer.gameObject.SetActive(false);
        exchangeViewer.gameObject.SetActive(true);
        // currentItemData is the mineral chosen by the last unlocked slot click.
        exchangeViewer.ShowExchanger(currentItemData, ExchangeMode.SELL);
    }

    public void OnConfirmButtonClick() {
        // Runs after the exchange viewer confirms. It refreshes the coin label, closes every sell
        // layer and reloads the grid so it shows the amounts after the sale.
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
        sellViewer.GetComponent<CanvasGroup>().alpha = 0f;
        sellViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        exchangeViewer.gameObject.SetActive(false);
        mineralViewer.gameObject.SetActive(false);
        LoadMinerals();
    }

    public void OnCancelButtonClick() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        sellViewer.GetComponent<CanvasGroup>().alpha = 0f;
        sellViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnExchangeCancelButtonClick() {
        // Returns from the exchange step to the mineral viewer; the sell viewer's CanvasGroup
        // stays visible.
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        mineralViewer.gameObject.SetActive(true);
    }

    public void OnSellViewerCloseButtonClick() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        sellViewer.GetComponent<CanvasGroup>().alpha = 0f;
        sellViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        exchangeViewer.gameObject.SetActive(false);
        mineralViewer.gameObject.SetActive(false);
    }
}
