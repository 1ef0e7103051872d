/*
 * Shows the player's mineral items as a grid of slots. From there the player can lock single
 * minerals, open one to melt it through the exchange viewer, or melt every unlocked mineral at
 * once for coin. ShowMeltingPanel pauses the game, subscribes to the exchange viewer's events and
 * loads the list. LoadMinerals rebuilds the slots from DataManager items and recomputes
 * totalMeltingPrice, which lock toggles then adjust in place. Lock state is kept in PlayerPrefs
 * under the item name plus "Locked", and loading, slot clicks and melt-all all read that same key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MeltingPanel : MonoBehaviour
{
    public Text title;
    public RectTransform scrollViewTransform;
    public GameObject slotMineralPrefab;

    public GameObject meltViewer;
    public ViewerMineral mineralViewer;
    public ViewerExchange exchangeViewer;

    public Text coinAmountText;
    public Image allViewButton;
    public Image meltableViewButton;
    public Image lockButton;

    public GameObject meltAllPanel;

    /// <summary>
    /// True lists every owned meltable mineral; false lists only those whose per-unit melting price
    /// the player's coin covers.
    /// </summary>
    private bool isAllItemViewMode;
    private ItemData currentItemData;
    /// <summary>
    /// Coin needed to melt every owned, unlocked, meltable mineral. LoadMinerals resets and re-sums
    /// it, lock toggles add or subtract a stack's cost, and the melt-all button checks it against
    /// the player's coin.
    /// </summary>
    private long totalMeltingPrice;
    /// <summary>
    /// While true, clicking a slot toggles that mineral's lock instead of opening the mineral
    /// viewer.
    /// </summary>
    private bool lockedMode;
    /// <summary>
    /// Slot background tints: unlocked slots at 0.9 alpha, locked slots dimmed to 0.3.
    /// </summary>
    private Color unlockedImage = new Color(1f, 1f, 1f, 0.9f);
    private Color lockedImage = new Color(1f, 1f, 1f, 0.3f);
    /// <summary>
    /// Passed to List.Sort in LoadMinerals to order the slots.
    /// </summary>
    private ItemDataNameComparaer comparaer = new ItemDataNameComparaer();

    #region OnEnableDisable
    /// <summary>
    /// Escape closes the innermost open layer first: the melt-all confirmation, then the exchange
    /// viewer, then the mineral viewer. Only when none is open does it close the whole panel.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (meltAllPanel.activeSelf)
            {
                meltAllPanel.SetActive(false);
            }
            else if (exchangeViewer.gameObject.activeSelf)
            {
                exchangeViewer.OnCancelButtonClick();
            }
            else if (mineralViewer.gameObject.activeSelf)
            {
                mineralViewer.OnCancelButtonClick();
            }
            else
            {
                OnBackButtonClick();
            }
        }
    }

    /// <summary>
    /// Entry point when the panel is opened: hides the banner, sets the pause and UI flags, fills
    /// the title and coin text, then loads the all-items view.
    /// </summary>
    public void ShowMeltingPanel()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        GameManager.isPaused = true;
        GameManager.isUIOpen = true;
        title.text = DataManager.Instance.GetTranslation("InventoryMineral");
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        SetAllItemViewMode();

        // Removing each handler before adding it keeps exactly one subscription, even when the
        // panel is shown many times, so one confirm runs OnConfirmButtonClick once.
        exchangeViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
        exchangeViewer.OnConfirmButtonEvent += OnConfirmButtonClick;
        exchangeViewer.OnCancelButtonEvent -= OnExchangeCancelButtonClick;
        exchangeViewer.OnCancelButtonEvent += OnExchangeCancelButtonClick;
    }
    #endregion OnEnableDisable

    #region ItemLoadingAndSetting
    /// <summary>
    /// The lighter grey tint marks lock-editing as on and black marks it off, matching the tints of
    /// the view-mode buttons.
    /// </summary>
    public void OnToggleLockedMode()
    {
        lockedMode = !lockedMode;
        if (lockedMode)
        {
            lockButton.color = new Color(140f / 255f, 140f / 255f, 140f / 255f, 100f / 255f);
        }
        else
        {
            lockButton.color = new Color(0f, 0f, 0f, 100f / 255f);
        }
    }

    /// <summary>
    /// Highlights the "all" button, dims the "meltable" button and rebuilds the list.
    /// </summary>
    public void SetAllItemViewMode()
    {
        isAllItemViewMode = true;

        allViewButton.color = new Color(140f / 255f, 140f / 255f, 140f / 255f, 100f / 255f);
        meltableViewButton.color = new Color(0f, 0f, 0f, 100f / 255f);

        LoadMinerals();
    }

    /// <summary>
    /// Highlights the "meltable" button and rebuilds the list, showing only minerals whose per-unit
    /// price the player can pay.
    /// </summary>
    public void SetMeltableItemViewMode()
    {
        isAllItemViewMode = false;

        allViewButton.color = new Color(0f, 0f, 0f, 100f / 255f);
        meltableViewButton.color = new Color(140f / 255f, 140f / 255f, 140f / 255f, 100f / 255f);

        LoadMinerals();
    }

    void LoadMinerals()
    {
        // The total is recomputed from scratch on every load, so any earlier incremental changes
        // are replaced.
        totalMeltingPrice = 0;
        List<ItemData> items = new List<ItemData>();
        int itemCount = DataManager.Instance.items.Length;
        for (int i = 0; i < itemCount; i++)
        {
            if (DataManager.Instance.items[i].category == ItemCategory.MINERAL)
            {
                // Only owned minerals with at least one output mineral are listed or priced.
                if (DataManager.Instance.items[i].amount > 0 && DataManager.Instance.items[i].OutMinerals.Count > 0)
                {
                    // Locked minerals are still listed but left out of the total. For example, 10
                    // unlocked units at melting price 50 add 500.
                    if (PlayerPrefs.GetInt(DataManager.Instance.items[i].name + "Locked", 0) == 0)
                        totalMeltingPrice += DataManager.Instance.items[i].amount * DataManager.Instance.items[i].meltingPrice;

                    // This parses as (!all && price <= coin) || all. In meltable mode the filter
                    // compares one unit's price with the coin, not the whole stack's cost.
                    if (!isAllItemViewMode && DataManager.Instance.items[i].meltingPrice <= DataManager.Instance.playerData.coin || isAllItemViewMode)
                        items.Add(DataManager.Instance.items[i]);
                }
            }
        }

        items.Sort(comparaer);
        // Slots are reused. Children beyond the new count are hidden rather than destroyed, and
        // new slots are made only when the list outgrows the existing children.
        for (int i = items.Count; i < scrollViewTransform.childCount; i++)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < items.Count; i++)
        {
            if (i < scrollViewTransform.childCount)
            {
                scrollViewTransform.GetChild(i).gameObject.SetActive(true);
                scrollViewTransform.GetChild(i).GetComponent<SlotDefault>().SetSlotAttr(items[i]);
            }
            else
            {
                GameObject obj = GameObject.Instantiate(slotMineralPrefab, scrollViewTransform);
                obj.GetComponent<SlotDefault>().SetSlotAttr(items[i]);
                // The listener is added only when a slot is created, so a reused slot keeps its
                // single listener. The handler finds the clicked slot through EventSystem
                // selection, not through a captured item.
                obj.GetComponent<Button>().onClick.AddListener(delegate { OnMineralSlotClickEventListener(); });
            }
        }

        // Runs over every child, including hidden ones that still hold items from an earlier load,
        // and leaves currentItemData set to the last child's item.
        RefreshLockedMinerals();
        ResizingScrollViewer(items.Count);
    }

    void RefreshLockedMinerals()
    {
        int childCount = scrollViewTransform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            currentItemData = scrollViewTransform.GetChild(i).GetComponent<SlotDefault>().GetItemData();
            if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1)
            {
                scrollViewTransform.GetChild(i).gameObject.GetComponent<Image>().color = lockedImage;
                // A slot's fourth child is shown for locked minerals and hidden otherwise.
                scrollViewTransform.GetChild(i).transform.GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                scrollViewTransform.GetChild(i).gameObject.GetComponent<Image>().color = unlockedImage;
                scrollViewTransform.GetChild(i).transform.GetChild(3).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses a fixed six-column grid. Height is rows*300 plus 15 per gap plus 20, with a floor of
    /// 680. For example, 13 items gives 3 rows and 950. Four items gives 320, which is raised to
    /// 680. Zero items gives 5, also raised to 680.
    /// </summary>
    void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;

        int lines = (childCount + 5) / 6;
        int newHeight = lines * 300 + (lines - 1) * 15 + 20;
        if (newHeight < 680)
        {
            newHeight = 680;
        }
        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, newHeight);
    }

    /// <summary>
    /// Returns the index of the first slot whose item name matches, or -1 if none does.
    /// </summary>
    int IsMineralSlotExist(ItemData itemData)
    {
        int childCount = scrollViewTransform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (scrollViewTransform.GetChild(i).GetComponent<SlotDefault>().GetItemData().name.CompareTo(itemData.name) == 0)
                return i;
        }
        return -1;
    }
    #endregion ItemLoadingAndSetting

    #region ClickEvents
    /// <summary>
    /// Clears the pause and UI flags, restores the banner, and deactivates both viewers and then
    /// the panel itself.
    /// </summary>
    public void OnBackButtonClick()
    {
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;

        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        mineralViewer.gameObject.SetActive(false);
        exchangeViewer.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so DetachChildren is what empties childCount
    /// right away.
    /// </summary>
    void CleanSlots()
    {
        for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
        {
            Destroy(scrollViewTransform.GetChild(i).gameObject);
        }
        scrollViewTransform.DetachChildren();
    }

    public void OnMineralSlotClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        // The clicked slot is read from the currently selected object. If nothing is selected,
        // only the sound plays.
        var currentSelected = EventSystem.current.currentSelectedGameObject;
        if (currentSelected)
        {
            // Open Interactive Dialog For each Mineral
            currentItemData = currentSelected.GetComponent<SlotDefault>().GetItemData();

            // In lock mode the PlayerPrefs flag is flipped and the total changes by
            // amount*meltingPrice, the same figure LoadMinerals would add, so no reload is needed.
            if (lockedMode)
            {
                if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1)
                {
                    PlayerPrefs.SetInt(currentItemData.name + "Locked", 0);
                    totalMeltingPrice += currentItemData.amount * currentItemData.meltingPrice;
                    currentSelected.GetComponent<Image>().color = unlockedImage;
                    currentSelected.transform.GetChild(3).gameObject.SetActive(false);
                }
                else
                {
                    PlayerPrefs.SetInt(currentItemData.name + "Locked", 1);
                    totalMeltingPrice -= currentItemData.amount * currentItemData.meltingPrice;
                    currentSelected.GetComponent<Image>().color = lockedImage;
                    currentSelected.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
            else
            {
                // A locked mineral cannot be opened for melting until it is unlocked.
                if (PlayerPrefs.GetInt(currentItemData.name + "Locked", 0) == 1)
                {
                    GameManager.Instance.ShowTranslationMessage("UnlockFirst");
                }
                else
                {
                    // meltViewer is shown and hidden through its CanvasGroup alpha and raycast
                    // blocking, never through SetActive.
                    meltViewer.GetComponent<CanvasGroup>().alpha = 1;
                    meltViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    mineralViewer.OnCancelButtonEvent -= OnCancelButtonClick;
                    mineralViewer.OnCancelButtonEvent += OnCancelButtonClick;

                    mineralViewer.gameObject.SetActive(true);
                    mineralViewer.ShowMeltMineral(currentItemData);
                }
            }
        }
    }

    /// <summary>
    /// Switches from the mineral viewer to the exchange viewer in melt mode. It relies on
    /// currentItemData having been set by the last slot click.
    /// </summary>
    public void OnMeltButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        mineralViewer.gameObject.SetActive(false);
        exchangeViewer.gameObject.SetActive(true);
        exchangeViewer.ShowExchanger(currentItemData, ExchangeMode.MELT);
    }

    /// <summary>
    /// Called by the exchange viewer's confirm event. It refreshes the coin text, hides all viewer
    /// layers and reloads, because amounts and coin may have changed.
    /// </summary>
    public void OnConfirmButtonClick()
    {
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
        meltViewer.GetComponent<CanvasGroup>().alpha = 0;
        meltViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        exchangeViewer.gameObject.SetActive(false);
        mineralViewer.gameObject.SetActive(false);
        LoadMinerals();
    }

    /// <summary>
    /// Called by the mineral viewer's cancel event. It only hides the meltViewer group and leaves
    /// mineralViewer active.
    /// </summary>
    public void OnCancelButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        meltViewer.GetComponent<CanvasGroup>().alpha = 0;
        meltViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Cancelling the exchange returns to the mineral viewer for the same item.
    /// </summary>
    public void OnExchangeCancelButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        mineralViewer.gameObject.SetActive(true);
    }

    public void OnMeltViewerCloseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        meltViewer.GetComponent<CanvasGroup>().alpha = 0;
        meltViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        exchangeViewer.gameObject.SetActive(false);
        mineralViewer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves lock mode and resets its button tint, melts everything unlocked, closes the
    /// confirmation and reloads the list.
    /// </summary>
    public void OnMeltAllConfirmButtonClick()
    {
        lockedMode = false;
        lockButton.color = new Color(0f, 0f, 0f, 100f / 255f);
        MeltAllMineral();
        meltAllPanel.SetActive(false);
        LoadMinerals();
    }

    public void OnMeltAllCancelButtonClikc()
    {
        meltAllPanel.SetActive(false);
    }
    #endregion ClickEvent

    #region MeltAll
    /// <summary>
    /// If nothing is unlocked to melt, shows a message. If the total fits the player's coin, opens
    /// the confirmation. Otherwise reports not enough coin.
    /// </summary>
    public void OnMeltAllItemButtonClick()
    {
        if (totalMeltingPrice <= 0)
        {
            GameManager.Instance.ShowTranslationMessage("NoSellMinerals");
        }
        else if (totalMeltingPrice <= DataManager.Instance.playerData.coin)
        {
            meltAllPanel.SetActive(true);
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
        }
    }

    /// <summary>
    /// For each owned, unlocked, meltable mineral, rolls every output once per unit, grants the
    /// summed rewards, charges the stack's melting cost and removes the whole stack.
    /// </summary>
    void MeltAllMineral()
    {
        // Holds per-output reward totals for up to five outputs of the current mineral. The slots
        // in use are cleared again for each mineral.
        int[] meltingRewards = new int[5];
        long needCoin = 0;
        ItemData itemData = null;

        int itemCount = DataManager.Instance.items.Length;
        for (int i = 0; i < itemCount; i++)
        {
            if (DataManager.Instance.items[i].category == ItemCategory.MINERAL)
            {
                itemData = DataManager.Instance.items[i];

                if (PlayerPrefs.GetInt(itemData.name + "Locked", 0) == 0 && itemData.amount > 0 && itemData.OutMinerals.Count > 0)
                {
                    needCoin = itemData.amount * itemData.meltingPrice;

                    for (int j = 0; j < itemData.OutMinerals.Count; j++)
                    {
                        meltingRewards[j] = 0;
                    }

                    for (int k = 0; k < itemData.amount; k++)
                    {
                        for (int l = 0; l < itemData.OutMinerals.Count; l++)
                        {
                            // Random.Range with ints excludes the upper bound, so the roll is 0 to
                            // 99 and chance works as a percent. For example, chance 30 succeeds on
                            // rolls 0 through 29, which is 30 of 100 values.
                            int random = UnityEngine.Random.Range(0, 100);
                            if (itemData.OutMinerals[l].chance > random)
                            {
                                meltingRewards[l] += itemData.OutMinerals[l].reward;
                            }
                        }
                    }

                    for (int j = 0; j < itemData.OutMinerals.Count; j++)
                    {
                        // Only outputs with a nonzero total are granted.
                        if (meltingRewards[j] > 0)
                        {
                            GameManager.Instance.GainItem(DataManager.Instance.GetItemData(itemData.OutMinerals[j].itemName), meltingRewards[j]);
                        }
                    }

                    // The cost was computed before UseItem removes the stack, so it still uses the
                    // full amount.
                    GameManager.Instance.UseCoin(needCoin);
                    GameManager.Instance.UseItem(itemData, itemData.amount);
                }
            }
        }
    }
    #endregion MeltAll
}
