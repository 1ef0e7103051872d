/*
 * Runs the crafting screen: ShowCraftPanel reads the craft mode, city and gun type from
 * DataManager, and LoadCraftableItemsByName fills a six-column grid with matching items that have
 * a mineral recipe, either all of them or only those the player has the coins and minerals for.
 * Clicking a slot opens the equipment viewer with ViewerCraft for that item; the view button swaps
 * in the category's detail viewer, whose cancel returns to ViewerCraft, and confirming a craft
 * rebuilds the grid and coin label. Escape closes the innermost open layer, and OnBackButtonClick
 * leaves the screen and unpauses the game. Slots are reused while the craft mode stays the same.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class CrafterPanel : MonoBehaviour
{
    public Text title;
    public RectTransform scrollViewTransform;
    public GameObject slotWeaponPrefab;
    public GameObject slotArmorPrefab;
    public GameObject slotHelmetPrefab;
    public GameObject slotMineralPrefab;
    public GameObject slotToolPrefab;
    public GameObject equipmentViewer;
    public ViewerWeapon weaponViewer;
    public ViewerArmor armorViewer;
    public ViewerHelmet helmetViewer;
    public ViewerTool toolViewer;
    public ViewerMineral mineralViewer;

    public ViewerCraft craftingViewer;

    public Text coinAmountText;

    public Image allViewButton;
    public Image craftableViewButton;

    /// <summary>
    /// Item of the last clicked slot; OnViewButtonClick reads it, so a slot must have been clicked
    /// first.
    /// </summary>
    private ItemData currentItemData;
    /// <summary>
    /// Mode the current slots were built for; ShowCraftPanel compares it with the new mode before
    /// overwriting it.
    /// </summary>
    private ItemCategory craftMode;

    /// <summary>
    /// When allCraftable is false, only items whose accessCity equals this are listed.
    /// </summary>
    private Gate accessCity;

    /// <summary>
    /// true lists only GUN weapons, false only SWORD weapons.
    /// </summary>
    private bool weaponGunType;

    /// <summary>
    /// true lists every matching item; false keeps only those IsCraftable accepts.
    /// </summary>
    private bool isAllItemViewMode;

    /// <summary>
    /// While true, LoadCraftableItemsByName reuses the existing slot objects instead of destroying
    /// them.
    /// </summary>
    private bool isKeepMode;

    /// <summary>
    /// true ignores the city filter.
    /// </summary>
    private bool allCraftable;

    private ItemDataNameComparaer nameComparaer = new ItemDataNameComparaer();
    private ItemDataCraftPriceComparaer priceComparaer = new ItemDataCraftPriceComparaer();

    void Update()
    {
        // Escape closes only the topmost layer, checked from the detail viewers down to the
        // equipment viewer, and leaves the screen when none is open.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(weaponViewer.gameObject.activeSelf)
            {
                weaponViewer.OnCancelButtonClick();
            }
            else if(armorViewer.gameObject.activeSelf)
            {
                armorViewer.OnCancelButtonClick();
            }
            else if(toolViewer.gameObject.activeSelf)
            {
                toolViewer.OnCancelButtonClick();
            }
            else if(helmetViewer.gameObject.activeSelf)
            {
                helmetViewer.OnCancelButtonClick();
            }
            else if(mineralViewer.gameObject.activeSelf)
            {
                mineralViewer.OnCancelButtonClick();
            }
            else if(equipmentViewer.GetComponent<CanvasGroup>().alpha == 1.0f)
            {
                OnEquipmentCloseButtonClick();
            }
            else
            {
                OnBackButtonClick();
            }
        }
    }

    public void ShowCraftPanel(bool isAll)
    {
        // Banner ads are hidden only when HudManager reports ads on; OnBackButtonClick shows them
        // again under the same test.
        if(HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        // Both flags stay set until OnBackButtonClick clears them.
        GameManager.isUIOpen = true;
        GameManager.isPaused = true;

        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        // Must run before craftMode is overwritten: reopening in the same mode keeps the old
        // slots, a different mode rebuilds them from scratch.
        if(craftMode == DataManager.Instance.craftMode)
            isKeepMode = true;
        else
            isKeepMode = false;

        craftMode = DataManager.Instance.craftMode;        
        weaponGunType = DataManager.Instance.craftGunType;
        accessCity = DataManager.Instance.craftCity;

        allCraftable = isAll;

        title.text = GetCraftPanelName();        

        // Removing before adding keeps exactly one subscription however often the panel is opened.
        craftingViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
        craftingViewer.OnConfirmButtonEvent += OnConfirmButtonClick;       

        // Each open starts in the all-items view.
        SetAllItemViewMode();
    }

    public void SetAllItemViewMode()
    {
        isAllItemViewMode = true;
        
        // The lighter tint marks the active view button, the dark one the inactive button.
        allViewButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);
        craftableViewButton.color = new Color(0.0f,0.0f,0.0f,0.392f);

        LoadCraftableItemsByName();
    }

    public void SetCraftableItemViewMode()
    {
        isAllItemViewMode = false;

        allViewButton.color = new Color(0.0f,0.0f,0.0f,0.392f);
        craftableViewButton.color = new Color(0.549f, 0.549f, 0.549f, 0.392f);

        LoadCraftableItemsByName();
    }

    private string GetCraftPanelName()
    {
        switch(craftMode)
        {
            case ItemCategory.WEAPON:
                return DataManager.Instance.GetTranslation("CraftWeapon");
            case ItemCategory.ARMOR:
                return DataManager.Instance.GetTranslation("CraftArmor");
            case ItemCategory.TOOL:
                return DataManager.Instance.GetTranslation("CraftTool"); 
            case ItemCategory.MINERAL:
                return DataManager.Instance.GetTranslation("CraftMineral");
            case ItemCategory.BULLET:
                return DataManager.Instance.GetTranslation("CraftBullet");
            case ItemCategory.HELMET:
                return DataManager.Instance.GetTranslation("CraftHelmet");
            // Any other category gets an empty title.
            default:
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// 아이템 DB에서 아이템을 불러와서 슬롯에 넣는다.
    /// </summary>
    private void LoadCraftableItemsByName()
    {
        // Rebuilds from nothing after a mode change; later calls, such as the refresh after a
        // craft, then reuse the slots.
        if(!isKeepMode)
        {
            CleanSlots();
            isKeepMode = true;
        }

        var list = new List<ItemData>();

        // Scans every item in DataManager.items, giving one slot per item that passes all filters.
        var length = DataManager.Instance.items.Length;

        for(int i=0;i<length;i++)
        {
            // allCraftable skips the city check; the category must still match craftMode.
            if(accessCity == DataManager.Instance.items[i].accessCity || allCraftable)
            {
                if(craftMode == ItemCategory.WEAPON && DataManager.Instance.items[i].category == ItemCategory.WEAPON)
                {
                    // Items with an empty InMinerals list are never listed.
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        // Weapons are split by WeaponParam.Type, so a weapon typed neither GUN nor
                        // SWORD is never listed.
                        if(weaponGunType && DataManager.Instance.items[i].WeaponParam.Type.CompareTo("GUN") == 0)
                        {
                            // In the all view every item passes; in the craftable view only those
                            // IsCraftable accepts, the same test each category branch uses.
                            if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                            {
                                list.Add(DataManager.Instance.items[i]);
                            }                            
                        }
                        else if(!weaponGunType && DataManager.Instance.items[i].WeaponParam.Type.CompareTo("SWORD") == 0)
                        {
                            if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                            {
                                list.Add(DataManager.Instance.items[i]);
                            }
                        }
                    }
                }
                else if(craftMode == ItemCategory.ARMOR && DataManager.Instance.items[i].category == ItemCategory.ARMOR)
                {
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                        {
                            list.Add(DataManager.Instance.items[i]);
                        }
                    }
                }              
                else if(craftMode == ItemCategory.HELMET && DataManager.Instance.items[i].category == ItemCategory.HELMET)
                {
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                        {
                            list.Add(DataManager.Instance.items[i]);
                        }
                    }
                }
                else if(craftMode == ItemCategory.TOOL && DataManager.Instance.items[i].category == ItemCategory.TOOL)
                {
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                        {
                            list.Add(DataManager.Instance.items[i]);
                        }
                    }
                }
                else if(craftMode == ItemCategory.MINERAL && DataManager.Instance.items[i].category == ItemCategory.MINERAL)
                {
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                        {
                            list.Add(DataManager.Instance.items[i]);
                        }
                    }
                }
                else if(craftMode == ItemCategory.BULLET && DataManager.Instance.items[i].category == ItemCategory.BULLET)
                {
                    if(DataManager.Instance.items[i].InMinerals.Count > 0)
                    {
                        if((!isAllItemViewMode && IsCraftable(DataManager.Instance.items[i])) || isAllItemViewMode)
                        {
                            list.Add(DataManager.Instance.items[i]);
                        }
                    }
                }
            }
        }
  
        if(craftMode == ItemCategory.MINERAL)
        {
            list.Sort(nameComparaer);
        }            
        else
        {
            list.Sort(priceComparaer);
        }

        // 선택되지 않은 슬롯은 모두 끈다.
        for(int i=list.Count;i<scrollViewTransform.childCount;i++)
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);

        // prefab stays null only when craftMode is none of the six categories, and then the list
        // is empty so nothing is instantiated.
        GameObject prefab = null;

        if(craftMode == ItemCategory.WEAPON)
            prefab = slotWeaponPrefab;
        else if(craftMode == ItemCategory.ARMOR)
            prefab = slotArmorPrefab;
        else if(craftMode == ItemCategory.TOOL)
            prefab = slotToolPrefab;
        else if(craftMode == ItemCategory.MINERAL)
            prefab = slotMineralPrefab;
        else if(craftMode == ItemCategory.BULLET)
            prefab = slotMineralPrefab;
        else if(craftMode == ItemCategory.HELMET)
            prefab = slotHelmetPrefab;

        // The first children are reused and the rest instantiated: with 4 existing slots and 6
        // items, slots 0 to 3 are refilled and 2 are created; with 2 items, slots 2 and 3 were
        // already hidden above.
        for(int i=0;i<list.Count;i++)
        {
            if(i < scrollViewTransform.childCount)
            {                
                GameObject slot = scrollViewTransform.GetChild(i).gameObject;                
                slot.SetActive(true);
                slot.GetComponent<SlotDefault>().SetSlotAttr(list[i]);

                // Minerals and bullets skip the sold-out check.
                if(craftMode != ItemCategory.MINERAL && craftMode != ItemCategory.BULLET)
                {
                    // An item with amount above 0 is marked sold out and its button disabled, so
                    // it cannot be opened from this grid.
                    var soldout = (list[i].amount > 0) ? true : false;
                    
                    slot.GetComponent<SlotDefault>().ItemSoldOut(soldout);

                    if(soldout == true)
                        slot.GetComponent<Button>().interactable = false;
                    else
                        slot.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                GameObject slot = Instantiate(prefab,scrollViewTransform);

                slot.GetComponent<SlotDefault>().SetSlotAttr(list[i]);
                // Only new slots get the click listener; reused slots already have it from when
                // they were created.
                slot.GetComponent<Button>().onClick.AddListener(OnSlotClickEventListener);

                if(craftMode != ItemCategory.MINERAL && craftMode != ItemCategory.BULLET)
                {
                    var soldout = (list[i].amount > 0) ? true : false;
                    
                    slot.GetComponent<SlotDefault>().ItemSoldOut(soldout);

                    if(soldout == true)
                        slot.GetComponent<Button>().interactable = false;
                    else
                        slot.GetComponent<Button>().interactable = true;
                }
            }            
        }

        ResizingScrollViewer(list.Count);
    }

    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // Locks the grid to six columns so the row count below matches the layout.
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;        

        // Rounds up to whole rows of six: 7 items give 2 rows, 12 give 2, 13 give 3.
        var row = (childCount + 5) / 6;

        // Each row is 300 high with 15 between rows plus 20 padding; 13 items give 950, while 7
        // items give 635 and are raised to the 680 minimum, as is an empty list.
        int height = row * 300 + (row - 1) * 15 + 20;

        if(height < 680)
            height = 680;

        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
    }
       
    /// <summary>
    /// 제작 가능 여부
    /// </summary>
    /// <param name="itemData"></param>
    /// <returns></returns>
    private bool IsCraftable(ItemData itemData)
    {
        // Needs enough coin for craftPrice and, for every input mineral, at least the required
        // amount held; the first shortfall returns false.
        if(DataManager.Instance.playerData.coin < itemData.craftPrice)
            return false;  

        for(int i=0;i<itemData.InMinerals.Count;i++)
        {
            // Each ingredient is looked up by mineralName and its held amount compared with the
            // recipe amount, so needing 5 while holding 3 fails.
            var mineral = DataManager.Instance.GetItemData(itemData.InMinerals[i].mineralName);

            if(mineral.amount < itemData.InMinerals[i].amount)
                return false;            
        }

        return true;
    }

    public void OnBackButtonClick()
    {
        // Undoes the flags ShowCraftPanel set so gameplay resumes.
        GameManager.isPaused = false;
        GameManager.isUIOpen = false;

        if(HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Every viewer is deactivated so the next open starts with none showing.
        craftingViewer.gameObject.SetActive(false);
        weaponViewer.gameObject.SetActive(false);
        armorViewer.gameObject.SetActive(false);
        toolViewer.gameObject.SetActive(false);
        mineralViewer.gameObject.SetActive(false);
        helmetViewer.gameObject.SetActive(false);

        // Deactivating the panel also stops its Update, so Escape is no longer handled here.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 모든 슬롯들 초기화
    /// </summary>
    private void CleanSlots()
    {
        for(int i=scrollViewTransform.childCount - 1;i>=0;i--)        
            Destroy(scrollViewTransform.GetChild(i).gameObject);

        // Destroy only takes effect at the end of the frame, so detaching drops childCount to 0 at
        // once and the rebuild that follows instantiates fresh slots.
        scrollViewTransform.DetachChildren();
    }

    public void OnSlotClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // The listener takes no arguments, so the clicked slot is found as the EventSystem's
        // selected object.
        GameObject clickObject = EventSystem.current.currentSelectedGameObject;

	    if(clickObject)
	    {
            // Shows the equipment viewer layer that Update and OnEquipmentCloseButtonClick later
            // check and hide.
            equipmentViewer.GetComponent<CanvasGroup>().alpha = 1.0f;
            equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;
            
            // 슬롯 마다.. 다른 아이템 데이터를 보유..
            currentItemData = clickObject.GetComponent<SlotDefault>().GetItemData();

            craftingViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
            craftingViewer.OnConfirmButtonEvent += OnConfirmButtonClick;

            craftingViewer.gameObject.SetActive(true);

            craftingViewer.ShowCrafter(currentItemData);
	    }
    }    

    public void OnViewButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Swaps ViewerCraft for the detail viewer of currentItemData's category; bullets share the
        // mineral viewer, and each viewer's cancel is rebound to OnCancelButtonClick exactly once.
        craftingViewer.gameObject.SetActive(false);

        // 제작 창 이동..
        if(currentItemData.category == ItemCategory.WEAPON)
        {
            weaponViewer.gameObject.SetActive(true);
            weaponViewer.ShowCraftWeapon(currentItemData);
            weaponViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            weaponViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }
        else if(currentItemData.category == ItemCategory.ARMOR)
        {
            armorViewer.gameObject.SetActive(true);
            armorViewer.ShowCraftArmor(currentItemData);
            armorViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            armorViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }
        else if(currentItemData.category == ItemCategory.HELMET)
        {
            helmetViewer.gameObject.SetActive(true);
            helmetViewer.ShowCraftHelmet(currentItemData);
            helmetViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            helmetViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }
        else if(currentItemData.category == ItemCategory.TOOL)
        {
            toolViewer.gameObject.SetActive(true);
            toolViewer.ShowCraftTool(currentItemData);
            toolViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            toolViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }
        else if(currentItemData.category == ItemCategory.MINERAL)
        {
            mineralViewer.gameObject.SetActive(true);
            mineralViewer.ShowCraftMineral(currentItemData);
            mineralViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            mineralViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }
        else if(currentItemData.category == ItemCategory.BULLET)
        {
            mineralViewer.gameObject.SetActive(true);
            mineralViewer.ShowCraftMineral(currentItemData);
            mineralViewer.OnCancelButtonEvent -= OnCancelButtonClick;
            mineralViewer.OnCancelButtonEvent += OnCancelButtonClick;
        }      
    }

    /// <summary>
    /// Handler for ViewerCraft's confirm event; after a craft the coin label and grid are rebuilt,
    /// with isKeepMode true so slots are refilled, leaving amounts, sold-out marks and the
    /// craftable filter current.
    /// </summary>
    public void OnConfirmButtonClick()
    {
        coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

        equipmentViewer.GetComponent<CanvasGroup>().alpha = 0.0f;        
        equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;

        craftingViewer.gameObject.SetActive(false);

        // The viewer to hide is chosen by craftMode, not by currentItemData's category.
        if(craftMode == ItemCategory.WEAPON)
        {
            weaponViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.ARMOR)
        {
            armorViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.TOOL)
        {
            toolViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.MINERAL)
        {
            mineralViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.BULLET)
        {
            mineralViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.HELMET)
        {
            helmetViewer.gameObject.SetActive(false);
        }
 
        // 정보 갱신..
        LoadCraftableItemsByName();
    }

    /// <summary>
    /// Bound to each detail viewer's cancel event; it brings ViewerCraft back.
    /// </summary>
    public void OnCancelButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        craftingViewer.gameObject.SetActive(true);
    }

    /// <summary>
    /// '제작 창'에서 보여지는 'X' 버튼 클릭 핸들러
    /// </summary>
    public void OnEquipmentCloseButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        equipmentViewer.GetComponent<CanvasGroup>().alpha = 0.0f;        
        equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;   

        // Calls ViewerCraft's exchange cancel before hiding the detail viewer chosen by craftMode.
        craftingViewer.OnExchangeCancelClick();
        
        if(craftMode == ItemCategory.WEAPON)
        {
            weaponViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.ARMOR)
        {
            armorViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.TOOL)
        {
            toolViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.MINERAL)
        {
            mineralViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.BULLET)
        {
            mineralViewer.gameObject.SetActive(false);
        }
        else if(craftMode == ItemCategory.HELMET)
        {
            helmetViewer.gameObject.SetActive(false);
        }
    }
}
