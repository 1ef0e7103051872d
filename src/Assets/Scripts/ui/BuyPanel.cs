/*
 * Shop screen that lists what one city sells in one category, cheapest first, and opens a buy
 * viewer for the slot tapped. ShowBuyPanel pauses the game, hides the banner when ads are on and
 * rebuilds the slots; OnBackButtonClick undoes those steps and hides the panel. Slot objects are
 * reused between openings and destroyed only when the category or city changes, since each
 * category has its own prefab. After the viewer's confirm event, data is saved and the list
 * reloaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuyPanel : MonoBehaviour
{
    public Text title;
    public RectTransform scrollViewTransform;
    public GameObject slotWeaponPrefab;
    public GameObject slotArmorPrefab;
    public GameObject slotToolPrefab;

    public GameObject buyViewer;
    public ViewerBuy buyingViewer;

    public Text coinAmountText;

    /// <summary>
    /// Item of the last tapped slot, handed to the buy viewer.
    /// </summary>
    private ItemData currentItemData;
    /// <summary>
    /// Together with buyCity, the shop the current slots were built for; ShowBuyPanel compares both
    /// with DataManager's values before overwriting them.
    /// </summary>
    private ItemCategory buyMode;
    private Gate buyCity;

    private ItemDataPriceComparaer priceComparaer = new ItemDataPriceComparaer();

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The buy viewer counts as open when its alpha is 1, so Escape first closes it and
            // only leaves the shop when it is hidden.
            if (buyViewer.GetComponent<CanvasGroup>().alpha == 1.0f)
            {
                OnBuyViewerCloseButtonClick();
            }
            else
            {
                OnBackButtonClick();
            }
        }
    }

    public void ShowBuyPanel()
    {
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        GameManager.isUIOpen = true;
        GameManager.isPaused = true;

        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        // 다른 상점이면 슬롯 프리팹이 다르므로 모두 지운다.
        if (buyMode != DataManager.Instance.buyMode || buyCity != DataManager.Instance.buyCity)
        {
            CleanSlots();
        }

        buyMode = DataManager.Instance.buyMode;
        buyCity = DataManager.Instance.buyCity;

        title.text = GetBuyPanelName();

        // Each opening starts with the viewer hidden and not catching taps.
        buyViewer.GetComponent<CanvasGroup>().alpha = 0.0f;
        buyViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        buyingViewer.gameObject.SetActive(false);

        LoadBuyableItems();
    }

    private string GetBuyPanelName()
    {
        switch (buyMode)
        {
            case ItemCategory.WEAPON:
                return DataManager.Instance.GetTranslation("BuyWeapon");
            case ItemCategory.ARMOR:
                return DataManager.Instance.GetTranslation("BuyArmor");
            case ItemCategory.TOOL:
                return DataManager.Instance.GetTranslation("BuyTool");
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// 이 도시에서 파는 아이템을 슬롯에 넣는다.
    /// </summary>
    private void LoadBuyableItems()
    {
        List<ItemData> list = new List<ItemData>();

        int length = DataManager.Instance.items.Length;
        for (int i = 0; i < length; i++)
        {
            ItemData item = DataManager.Instance.items[i];
            // Items priced 0 or less are not sold here.
            if (item.category == buyMode && item.accessCity == buyCity && item.price > 0)
            {
                list.Add(item);
            }
        }

        list.Sort(priceComparaer);

        // Surplus slots from an earlier, longer list are hidden, not destroyed, so they can be
        // reused later.
        for (int i = list.Count; i < scrollViewTransform.childCount; i++)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < list.Count; i++)
        {
            GameObject slot;
            // Existing children are reused in order. Only newly made slots get the click listener,
            // so reuse never adds it twice.
            if (i < scrollViewTransform.childCount)
            {
                slot = scrollViewTransform.GetChild(i).gameObject;
                slot.SetActive(true);
            }
            else
            {
                slot = Instantiate(GetSlotPrefab(), scrollViewTransform);
                slot.GetComponent<Button>().onClick.AddListener(OnSlotClickEventListener);
            }

            slot.GetComponent<SlotDefault>().SetSlotAttr(list[i]);

            Transform price = slot.transform.Find("Price");
            // Prefabs without a Price child get no price text.
            if (price)
            {
                price.GetComponent<Text>().text = "$" + Services.GetCommaString(list[i].price);
            }

            // 이미 가진 장비는 다시 살 수 없다.
            bool soldout = list[i].amount > 0;
            // Sold-out slots also stop taking taps.
            slot.GetComponent<SlotDefault>().ItemSoldOut(soldout);
            slot.GetComponent<Button>().interactable = !soldout;
        }

        ResizingScrollViewer(list.Count);
    }

    private GameObject GetSlotPrefab()
    {
        if (buyMode == ItemCategory.ARMOR)
            return slotArmorPrefab;
        else if (buyMode == ItemCategory.TOOL)
            return slotToolPrefab;

        return slotWeaponPrefab;
    }

    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;

        // Six columns. For example, 13 items give (13 + 5) / 6 = 3 rows, so 3 * 300 + 2 * 15 + 20
        // = 950. Six items or fewer fall below 680 and get the minimum; 0 items give 5, which also
        // becomes 680.
        int row = (childCount + 5) / 6;
        int height = row * 300 + (row - 1) * 15 + 20;
        if (height < 680)
            height = 680;

        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
    }

    private void CleanSlots()
    {
        for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
            Destroy(scrollViewTransform.GetChild(i).gameObject);

        // Destroy takes effect only at the end of the frame. Detaching empties childCount at once,
        // so the LoadBuyableItems that follows builds fresh slots.
        scrollViewTransform.DetachChildren();
    }

    public void OnSlotClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // The shared listener takes no argument, so the tapped slot is read from the EventSystem's
        // current selection.
        GameObject clickObject = EventSystem.current.currentSelectedGameObject;
        if (clickObject)
        {
            currentItemData = clickObject.GetComponent<SlotDefault>().GetItemData();

            buyViewer.GetComponent<CanvasGroup>().alpha = 1.0f;
            buyViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;

            // Removing before adding leaves a single subscription however many slots are tapped.
            buyingViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
            buyingViewer.OnConfirmButtonEvent += OnConfirmButtonClick;

            buyingViewer.gameObject.SetActive(true);
            buyingViewer.ShowBuyer(currentItemData);
        }
    }

    public void OnConfirmButtonClick()
    {
        // Saves player and item data, then reloads the slots so that any item now owned (amount
        // above 0) shows as sold out.
        DataManager.Instance.SavePlayerData();
        DataManager.Instance.SaveItemData();

        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        buyViewer.GetComponent<CanvasGroup>().alpha = 0.0f;
        buyViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        buyingViewer.gameObject.SetActive(false);

        LoadBuyableItems();
    }

    /// <summary>
    /// 구매 창의 'X' 버튼 클릭 핸들러
    /// </summary>
    public void OnBuyViewerCloseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Closing without confirming drops the subscription so a later confirm event is not
        // handled here.
        buyingViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;

        buyViewer.GetComponent<CanvasGroup>().alpha = 0.0f;
        buyViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
        buyingViewer.gameObject.SetActive(false);
    }

    public void OnBackButtonClick()
    {
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;

        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        buyingViewer.gameObject.SetActive(false);
        buyViewer.GetComponent<CanvasGroup>().alpha = 0.0f;
        buyViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;

        gameObject.SetActive(false);
        // Writes Unity's stored preferences to disk on leaving the shop.
        PlayerPrefs.Save();
    }
}
