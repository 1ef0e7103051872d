/*
 * Shows the player's items one category at a time in a scrolling six-column grid, and opens a
 * detail viewer when a slot is clicked. Each category handler first calls OpenBagPanel, which
 * either keeps the grid's child slots for reuse or destroys them, and highlights that category's
 * button. The handler then picks items of that category with amount above zero from
 * DataManager.Instance.items and sorts them by price or name. It refills the children under
 * scrollViewTransform, creating a prefab only when it needs more slots than exist, and then
 * resizes the grid. bagMode and the scroll view's children are the state shared across these
 * calls, and Escape closes an open SlotViewer before closing the bag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class BagPanel : MonoBehaviour
{

	/// <summary>
	/// UNDEFINED is only the starting value; ShowBagPanel sends it, like MINERAL on the equipment
	/// path, to the sword list, and OpenBagPanel highlights no button for it.
	/// </summary>
	public enum OpenBagMode
	{
        UNDEFINED,
		MINERAL,
		SWORD,
		ARMOR,
		TOOL,
        BULLET,
		GUN,
		GEM,
        HELMET
	}

	public Text title;
    public RectTransform scrollViewTransform;
	public GameObject equipmentMenu;
	public GameObject mineralMenu;
	public Image weaponButton;
	public Image gunButton;
    public Image bulletButton;
    public Image helmetButton;
    public Image armorButton;
	public Image toolButton;
	public Image gemButton;

	public Image mineralSortNameButton;
	public Image mineralSortPriceButton;

	public GameObject slotWeaponPrefab;
    public GameObject slotHelmetPrefab;
	public GameObject slotArmorPrefab;
	public GameObject slotToolPrefab;
	public GameObject slotMineralPrefab;
	public GameObject slotGemPrefab;

	/// <summary>
	/// Holds the previous mode until OpenBagPanel overwrites it, so GetBagKeepMode can compare old
	/// and new; starting at UNDEFINED makes the first listing always clear the slots.
	/// </summary>
	private OpenBagMode bagMode = OpenBagMode.UNDEFINED;
	/// <summary>
	/// The slot OnSlotClickEventListener last marked as equipped; cleared on each OpenBagPanel
	/// because slots may be destroyed or given a different item.
	/// </summary>
	private GameObject prevEquipped;

	private ItemDataNameComparaer nameComparaer = new ItemDataNameComparaer();
	private ItemDataPriceComparaer priceComparaer = new ItemDataPriceComparaer();

	public Color selectedColor;
	public Color defaultColor;

	/// <summary>
	/// Set true by ShowBagPanel and false by OnBackButtonClick.
	/// </summary>
	public bool isBagOpened = false;

	/// <summary>
	/// 0 sorts minerals by name; any other value sorts them by price (the price button stores 1).
	/// </summary>
	private int mineralSortingMode = 0;

    /// <summary>
    /// Result of the last GetBagKeepMode call; when false the slots are destroyed before refilling.
    /// </summary>
    private bool isKeepMode = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// The viewer takes priority, so the first Escape closes an open SlotViewer and only a
			// second one closes the bag.
			if(FindObjectOfType<SlotViewer>().isViewerOpened)
			FindObjectOfType<SlotViewer>().OnCloseButtonClick();
			else
			OnBackButtonClick();
        }
    }

	public void ShowBagSwordPanel()
	{
        // Destroys the slots before bagMode is set, so the later OpenBagPanel sees the same mode,
        // keeps the now empty grid and fills it from fresh prefabs.
        CleanSlots();
		bagMode = OpenBagMode.SWORD;
		ShowBagPanel(false);
	}


	public void ShowBagGunPanel()
	{
		CleanSlots();
		bagMode = OpenBagMode.GUN;
		ShowBagPanel(false);
	}

	public void ShowBagToolPanel()
	{
        CleanSlots();
		bagMode = OpenBagMode.TOOL;
		ShowBagPanel(false);
	}

	/// <summary>
	/// isMineral chooses which menu is shown; on the equipment side the current bagMode picks the
	/// handler, so callers must set bagMode first.
	/// </summary>
	public void ShowBagPanel(bool isMineral) {
		isBagOpened = true;
        // The banner is hidden only while ads are on, so it does not overlap the panel.
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
		if (isMineral) {
			equipmentMenu.SetActive(false);
			mineralMenu.SetActive(true);
			OnMineralSlotClick ();
		} else {
			equipmentMenu.SetActive(true);
			mineralMenu.SetActive(false);

			switch (bagMode) {
			case OpenBagMode.SWORD:
				OnWeaponSlotClick ();
				break;
			case OpenBagMode.ARMOR:
				OnArmorSlotClick ();
				break;
			case OpenBagMode.TOOL:
				OnToolSlotClick ();
				break;
			case OpenBagMode.BULLET:
				OnBulletSlotClick ();
				break;
			case OpenBagMode.GUN:
				OnGunSlotClick ();
				break;
			case OpenBagMode.GEM:
				OnGemSlotClick ();
				break;
            case OpenBagMode.HELMET:
                OnHelmetSlotClick();
                break;
			default:
				OnWeaponSlotClick ();
				break;
			}
		}
	}

	/// <summary>
	/// Shared first step of every category handler: plays a sound, decides whether existing slots
	/// survive, stores the new mode and recolors the category buttons.
	/// </summary>
	private void OpenBagPanel(OpenBagMode mode) {

		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
        // Must run before bagMode is overwritten below, because GetBagKeepMode compares the stored
        // mode with the requested one.
        isKeepMode = GetBagKeepMode(mode);
        if (!isKeepMode)
        {
            CleanSlots();
        }
        bagMode = mode;
		// All buttons go back to the default color and then at most one is highlighted; MINERAL
		// has no button here, so none is highlighted for it.
		weaponButton.color = defaultColor;
		gunButton.color = defaultColor;
        bulletButton.color = defaultColor;
		armorButton.color = defaultColor;
		toolButton.color = defaultColor;
        helmetButton.color = defaultColor;
		gemButton.color = defaultColor;

		switch (bagMode) {
		case OpenBagMode.SWORD:
			weaponButton.color = selectedColor;
			break;
		case OpenBagMode.GUN:
			gunButton.color = selectedColor;
			break;
		case OpenBagMode.ARMOR:
			armorButton.color = selectedColor;
			break;
		case OpenBagMode.TOOL:
			toolButton.color = selectedColor;
			break;
		case OpenBagMode.BULLET:
			bulletButton.color = selectedColor;
			break;
		case OpenBagMode.GEM:
			gemButton.color = selectedColor;
			break;
        case OpenBagMode.HELMET:
            helmetButton.color = selectedColor;
            break;
		}

		// Cleared because the referenced slot may have just been destroyed or given a different
		// item.
		prevEquipped = null;
	}

	/// <summary>
	/// Lists swords. The other category handlers follow the same filter, hide, sort and fill steps
	/// with a different filter, prefab, sort order and click listener.
	/// </summary>
	public void OnWeaponSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventorySword");
		OpenBagPanel (OpenBagMode.SWORD);
		List<ItemData> swords = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			// Keeps weapons whose WeaponParam.Type compares equal to "SWORD" and whose amount is
			// positive; items with zero amount never appear.
			if (items [i].category == ItemCategory.WEAPON && items [i].WeaponParam.Type.CompareTo ("SWORD") == 0 && items[i].amount > 0) {
				swords.Add (items [i]);
			}
		}

		// Hides surplus slots. For example, 4 swords with 7 existing children deactivates children
		// 4, 5 and 6 and keeps them for later reuse.
		for (int i = swords.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		// Sorted by the price comparer after the hide step; only the count matters for hiding, so
		// the order of these two steps does not change the result.
		swords.Sort (priceComparaer);

		for (int i = 0; i < swords.Count; i++) {
			// Reused slots keep the prefab and click listener they were created with; keep mode
			// only pairs sword with gun, and both use slotWeaponPrefab and
			// OnSlotWeaponClickEventListener.
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (swords [i]);
			}
			else {
				// New slots are parented directly under the grid, so childCount grows and the
				// GridLayoutGroup positions them.
				GameObject slotobj = Instantiate<GameObject> (slotWeaponPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (swords [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnSlotWeaponClickEventListener);
			}
		}
        ResizingScrollViewer(swords.Count);
	}

	/// <summary>
	/// Same as the sword list but filters Type "GUN"; it shares the weapon prefab and listener,
	/// which makes reusing slots across sword and gun consistent.
	/// </summary>
	public void OnGunSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventoryGun");
		OpenBagPanel (OpenBagMode.GUN);
		List<ItemData> guns = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			if (items [i].category == ItemCategory.WEAPON && items [i].WeaponParam.Type.CompareTo ("GUN") == 0 && items[i].amount > 0) {
				guns.Add (items [i]);
			}
		}

		for (int i = guns.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		guns.Sort (priceComparaer);

		for (int i = 0; i < guns.Count; i++) {
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (guns [i]);
			}
			else {
				GameObject slotobj = Instantiate<GameObject> (slotWeaponPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (guns [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnSlotWeaponClickEventListener);
			}
		}
        ResizingScrollViewer(guns.Count);
	}

	/// <summary>
	/// Bullets use the mineral slot prefab; slots reused from the mineral list keep
	/// OnMineralSlotClickEventListener, which opens the same mineral viewer as the bullet listener.
	/// </summary>
	public void OnBulletSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventoryBullet");
		OpenBagPanel (OpenBagMode.BULLET);
		List<ItemData> bullets = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			if (items [i].category == ItemCategory.BULLET && items[i].amount > 0) {
				bullets.Add (items [i]);
			}
		}

		for (int i = bullets.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		bullets.Sort (priceComparaer);

		for (int i = 0; i < bullets.Count; i++) {
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (bullets [i]);
			}
			else{
				GameObject slotobj = Instantiate<GameObject> (slotMineralPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (bullets [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnSlotBulletClickEventListener);
			}
		}
        ResizingScrollViewer(bullets.Count);
	}

    /// <summary>
    /// Armor has no keep-mode partner, so its grid is always rebuilt from slotArmorPrefab unless
    /// armor was already showing.
    /// </summary>
    public void OnArmorSlotClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        title.text = DataManager.Instance.GetTranslation("InventoryArmor");
        OpenBagPanel(OpenBagMode.ARMOR);
        List<ItemData> armors = new List<ItemData>();
        ItemData[] items = DataManager.Instance.items;
        for (int count = items.Length, i = 0; i < count; i++)
        {
            if (items[i].category == ItemCategory.ARMOR && items[i].amount > 0)
            {
                armors.Add(items[i]);
            }
        }

        for (int i = armors.Count; i < scrollViewTransform.childCount; i++)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        armors.Sort(priceComparaer);

        for (int i = 0; i < armors.Count; i++)
        {
            if (i < scrollViewTransform.childCount)
            {
                GameObject slotobj = scrollViewTransform.GetChild(i).gameObject;
                slotobj.SetActive(true);
                slotobj.GetComponent<SlotDefault>().SetSlotAttr(armors[i]);
            }
            else
            {
                GameObject slotobj = Instantiate<GameObject>(slotArmorPrefab, scrollViewTransform);
                slotobj.GetComponent<SlotDefault>().SetSlotAttr(armors[i]);
                slotobj.GetComponent<Button>().onClick.AddListener(OnSlotArmorClickEventListener);
            }
        }
        ResizingScrollViewer(armors.Count);
    }

    /// <summary>
    /// Same pattern for helmets, using slotHelmetPrefab and the helmet viewer listener.
    /// </summary>
    public void OnHelmetSlotClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        title.text = DataManager.Instance.GetTranslation("InventoryHelmet");
        OpenBagPanel(OpenBagMode.HELMET);
        List<ItemData> helmets = new List<ItemData>();
        ItemData[] items = DataManager.Instance.items;
        for (int count = items.Length, i = 0; i < count; i++)
        {
            if (items[i].category == ItemCategory.HELMET && items[i].amount > 0)
            {
                helmets.Add(items[i]);
            }
        }

        for (int i = helmets.Count; i < scrollViewTransform.childCount; i++)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        helmets.Sort(priceComparaer);

        for (int i = 0; i < helmets.Count; i++)
        {
            if (i < scrollViewTransform.childCount)
            {
                GameObject slotobj = scrollViewTransform.GetChild(i).gameObject;
                slotobj.SetActive(true);
                slotobj.GetComponent<SlotDefault>().SetSlotAttr(helmets[i]);
            }
            else
            {
                GameObject slotobj = Instantiate<GameObject>(slotHelmetPrefab, scrollViewTransform);
                slotobj.GetComponent<SlotDefault>().SetSlotAttr(helmets[i]);
                slotobj.GetComponent<Button>().onClick.AddListener(OnSlotHelmetClickEventListener);
            }
        }
        ResizingScrollViewer(helmets.Count);
    }

    /// <summary>
    /// Same pattern for tools, sorted by price and opened in the tool viewer.
    /// </summary>
    public void OnToolSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventoryTool");
		OpenBagPanel (OpenBagMode.TOOL);
		List<ItemData> tools = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			if (items [i].category == ItemCategory.TOOL  && items[i].amount > 0) {
				tools.Add (items [i]);
			}
		}

		for (int i = tools.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		tools.Sort (priceComparaer);

		for (int i = 0; i < tools.Count; i++) {
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (tools [i]);
			}
			else {
				GameObject slotobj = Instantiate<GameObject> (slotToolPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (tools [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnToolSlotClickEventListener);
			}
		}
        ResizingScrollViewer(tools.Count);
	}

	/// <summary>
	/// Switches the mineral sort to name and relists; bagMode stays MINERAL, so the existing slots
	/// are rebound instead of destroyed.
	/// </summary>
	public void OnMineralSortByNameButtonClick() {
		mineralSortNameButton.color = selectedColor;
		mineralSortPriceButton.color = defaultColor;
		mineralSortingMode = 0;
		OnMineralSlotClick ();
	}

	/// <summary>
	/// Switches the mineral sort to price and relists, reusing the slots in the same way.
	/// </summary>
	public void OnMineralSortByPriceButtonClick() {
		mineralSortNameButton.color = defaultColor;
		mineralSortPriceButton.color = selectedColor;
		mineralSortingMode = 1;
		OnMineralSlotClick ();
	}

	public void OnMineralSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventoryMineral");
		OpenBagPanel (OpenBagMode.MINERAL);
		List<ItemData> minerals = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			if (items [i].category == ItemCategory.MINERAL  && items[i].amount > 0) {
				minerals.Add (items [i]);
			}
		}

		for (int i = minerals.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		// Minerals are the only category with a user-chosen order; the others use a fixed
		// comparer.
		if (mineralSortingMode == 0) {
			minerals.Sort (nameComparaer);
		} else {
			minerals.Sort (priceComparaer);
		}

		for (int i = 0; i < minerals.Count; i++) {
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (minerals [i]);
			}
			else {
				GameObject slotobj = Instantiate<GameObject> (slotMineralPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (minerals [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnMineralSlotClickEventListener);
			}
		}
        ResizingScrollViewer(minerals.Count);
	}

	/// <summary>
	/// Gems are sorted by name rather than by price, unlike the other equipment categories.
	/// </summary>
	public void OnGemSlotClick() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		title.text = DataManager.Instance.GetTranslation ("InventoryGem");
		OpenBagPanel (OpenBagMode.GEM);
		List<ItemData> gems = new List<ItemData> ();
		ItemData[] items = DataManager.Instance.items;
		for (int count = items.Length, i = 0; i < count; i++) {
			if (items [i].category == ItemCategory.GEM && items[i].amount > 0) {
				gems.Add (items [i]);
			}
		}

		for (int i = gems.Count; i < scrollViewTransform.childCount; i++) {
			scrollViewTransform.GetChild (i).gameObject.SetActive (false);
		}

		gems.Sort (nameComparaer);

		for (int i = 0; i < gems.Count; i++) {
			if(i < scrollViewTransform.childCount) {
				GameObject slotobj = scrollViewTransform.GetChild (i).gameObject;
				slotobj.SetActive (true);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (gems [i]);
			}
			else {
				GameObject slotobj = Instantiate<GameObject> (slotGemPrefab, scrollViewTransform);
				slotobj.GetComponent<SlotDefault> ().SetSlotAttr (gems [i]);
				slotobj.GetComponent<Button> ().onClick.AddListener (OnGemSlotClickEventListener);
			}
		}
        ResizingScrollViewer(gems.Count);
	}

	/// <summary>
	/// Only hides the panel; the slots stay as they are and bagMode keeps its value for the next
	/// opening.
	/// </summary>
	public void OnBackButtonClick() {
		isBagOpened = false;
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK);
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so DetachChildren follows it to drop
	/// childCount to 0 at once; without it the refill loop would rebind objects that are about to
	/// disappear.
	/// </summary>
	private void CleanSlots() {
		for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
		{
			Destroy(scrollViewTransform.GetChild(i).gameObject);
		}
        scrollViewTransform.DetachChildren();
    }

	/// <summary>
	/// The clicked button is EventSystem's current selection; its SlotDefault item goes to the
	/// weapon viewer, and nothing happens when no object is selected.
	/// </summary>
	public void OnSlotWeaponClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowWeaponViewer(item);
		}
	}

	/// <summary>
	/// Bullets open the mineral viewer, the same one mineral slots use.
	/// </summary>
	public void OnSlotBulletClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowMineralViewer(item);
		}
	}

	/// <summary>
	/// Opens the armor viewer for the clicked slot's item.
	/// </summary>
	public void OnSlotArmorClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowArmorViewer(item);
		}
	}

    /// <summary>
    /// Opens the helmet viewer for the clicked slot's item.
    /// </summary>
    public void OnSlotHelmetClickEventListener() {
        SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
        GameObject current = EventSystem.current.currentSelectedGameObject;
        if (current) {
            ItemData item = current.GetComponent<SlotDefault>().GetItemData();
			FindObjectOfType<SlotViewer>().ShowHelmetViewer(item);
        }
    }

	/// <summary>
	/// Opens the mineral viewer for the clicked slot's item.
	/// </summary>
	public void OnMineralSlotClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowMineralViewer(item);
		}
	}

	/// <summary>
	/// Opens the tool viewer for the clicked slot's item.
	/// </summary>
	public void OnToolSlotClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowToolViewer(item);
		}
	}

	/// <summary>
	/// Opens the gem viewer for the clicked slot's item.
	/// </summary>
	public void OnGemSlotClickEventListener() {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			ItemData item = current.GetComponent<SlotDefault> ().GetItemData ();
			FindObjectOfType<SlotViewer>().ShowGemViewer(item);
		}
	}

	/// <summary>
	/// Moves the equipped mark to the clicked slot: clicking the slot already marked does nothing,
	/// and otherwise the previous slot is unequipped first so that at most one slot is marked.
	/// </summary>
	public void OnSlotClickEventListener () {
		SoundManager.Instance.EfxEnviroment (EnviromentClip.CLICK_POP);
		GameObject current = EventSystem.current.currentSelectedGameObject;
		if (current) {
			if (current == prevEquipped) {
				return;
			}

			if (prevEquipped) {
				prevEquipped.GetComponent<SlotDefault> ().UnEquippSlot ();
			}
			prevEquipped = current;
			current.GetComponent<SlotDefault> ().EquippSlot ();
		}
	}

    /// <summary>
    /// Forces six columns and sets the grid height from the number of rows. Example: 7 items gives
    /// row = (7 + 5) / 6 = 2 and height 2*300 + 15 + 20 = 635, which is raised to the minimum of
    /// 680; 13 items gives 3 rows and 950. With 0 items the formula gives 5, which the minimum also
    /// covers.
    /// </summary>
    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;
        int row = (childCount + 5) / 6;
        int height = row * 300 + (row - 1) * 15 + 20;
        if (height < 680)
            height = 680;
        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
    }

    /// <summary>
    /// Marks as equipped each slot whose item is the same reference as data and unequips all
    /// others, inactive hidden slots included; prevEquipped is not updated here.
    /// </summary>
    public void RefreshEquipment(ItemData data) {
		for (int i = 0; i < scrollViewTransform.childCount; i++) {
			ItemData item = scrollViewTransform.GetChild (i).GetComponent<SlotDefault> ().GetItemData ();
			if (item == data) {
				scrollViewTransform.GetChild (i).GetComponent<SlotDefault> ().EquippSlot ();
			} else {
				scrollViewTransform.GetChild (i).GetComponent<SlotDefault> ().UnEquippSlot ();
			}
		}
	}
	

    /// <summary>
    /// Returns true when the requested mode is the current one or its partner (sword with gun,
    /// mineral with bullet); each pair uses the same slot prefab, so existing slots can be rebound
    /// instead of rebuilt.
    /// </summary>
    private bool GetBagKeepMode(OpenBagMode mode)
    {
        
        if (bagMode == mode)
            return true;

        if (bagMode == OpenBagMode.SWORD && mode == OpenBagMode.GUN)
            return true;

        if (bagMode == OpenBagMode.GUN && mode == OpenBagMode.SWORD)
            return true;

        if (bagMode == OpenBagMode.MINERAL && mode == OpenBagMode.BULLET)
            return true;

        if (bagMode == OpenBagMode.BULLET && mode == OpenBagMode.MINERAL)
            return true;
        
        return false;
    }
}
