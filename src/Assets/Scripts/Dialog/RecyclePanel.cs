/*
 * Lists the player's items of one category as a grid of slots and lets the player pick one to
 * recycle. A tab button sets the category field and calls LoadItemsByOrdering, which rebuilds the
 * slots from DataManager items with a positive amount, sorts them, disables the slots of equipped
 * items and resizes the grid. Clicking a slot stores its ItemData in currentItemData and opens the
 * recycle viewer over the equipmentViewer overlay; from there the detail viewer for the item's
 * category can be opened and cancelled back. A confirm event from either the recycle viewer or the
 * exchanger saves item data, refreshes the coin text and reloads the list. ShowRecyclePanel opens
 * the panel and OnBackButtonClick undoes its pause flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RecyclePanel : MonoBehaviour {

	public RectTransform scrollViewTransform;	

	public GameObject slotWeaponPrefab;
	public GameObject slotArmorPrefab;
	public GameObject slotToolPrefab;
	public GameObject slotHelmetPrefab;

	public GameObject equipmentViewer;
	public ViewerWeapon weaponViewer;
	public ViewerArmor armorViewer;
	public ViewerHelmet helmetViewer;
	public ViewerTool toolViewer;
	public ViewerRecycle recycleViewer;
	public RecycleExchanger reycleExchanger;

	public Text coinAmountText;

	public Image weaponViewButton;
	public Image armorViewButton;
	public Image toolViewButton;
	public Image helmetViewButton;

	/// <summary>
	/// Tab button tints, set in Awake: both are translucent at the same alpha, the selected one a
	/// mid grey and the default black.
	/// </summary>
	Color defaultColor;
	Color selectedColor;

	/// <summary>
	/// Item of the last clicked slot; OnViewButtonClick reads it, so a slot must have been clicked
	/// first.
	/// </summary>
	ItemData currentItemData;

	/// <summary>
	/// Tab currently shown; it decides which items are listed, which slot prefab is used and which
	/// detail viewer the confirm and close handlers hide.
	/// </summary>
	ItemCategory category;

	ItemDataPriceComparaer comparaer = new ItemDataPriceComparaer();

	private void Awake()
	{
		defaultColor = new Color(0f, 0f, 0f, 0.392f);
		selectedColor = new Color(0.549f, 0.549f, 0.549f, 0.392f);
	}

	private void Start()
	{
		// Subscribed once for the component's life; the recycle viewer's event is instead
		// re-subscribed each time the panel or a slot opens.
		reycleExchanger.OnConfirmButtonEvent += OnConfirmButtonClick;
	}

	public void ShowRecyclePanel()
	{
		GameManager.isPaused = true;
		GameManager.isUIOpen = true;
		if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.HideBannerView();
		coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
		// Removing before adding leaves exactly one subscription however often the panel is
		// opened, so each confirm is handled once.
		recycleViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
		recycleViewer.OnConfirmButtonEvent += OnConfirmButtonClick;
		// The panel always opens on the weapon tab, which also builds the first list.
		OnWeaponViewModeButtonClick();
	}

	private void Update()
	{
		// Escape closes the topmost layer first: an open detail viewer, then the overlay if it is
		// visible, and only then the whole panel.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (weaponViewer.gameObject.activeSelf)
			{
				weaponViewer.OnCancelButtonClick();
			}
			else if (armorViewer.gameObject.activeSelf)
			{
				armorViewer.OnCancelButtonClick();
			}
			else if (toolViewer.gameObject.activeSelf)
			{
				toolViewer.OnCancelButtonClick();
			}
			else if (helmetViewer.gameObject.activeSelf)
			{
				helmetViewer.OnCancelButtonClick();
			}
			else if (equipmentViewer.GetComponent<CanvasGroup>().alpha == 1)
			{
				OnEquipmentCloseButtonClick();
			}
			else
			{
				OnBackButtonClick();
			}
		}
	}

	public void OnWeaponViewModeButtonClick()
	{
		category = ItemCategory.WEAPON;
		weaponViewButton.color = selectedColor;
		armorViewButton.color = defaultColor;
		toolViewButton.color = defaultColor;
		helmetViewButton.color = defaultColor;
		LoadItemsByOrdering();
	}

	public void OnArmorViewModeButtonClick()
	{
		category = ItemCategory.ARMOR;
		weaponViewButton.color = defaultColor;
		armorViewButton.color = selectedColor;
		toolViewButton.color = defaultColor;
		helmetViewButton.color = defaultColor;
		LoadItemsByOrdering();
	}

	public void OnToolViewModeButtonClick()
	{
		category = ItemCategory.TOOL;
		weaponViewButton.color = defaultColor;
		armorViewButton.color = defaultColor;
		toolViewButton.color = selectedColor;
		helmetViewButton.color = defaultColor;
		LoadItemsByOrdering();
	}

	public void OnHelmetViewModeButtonClick()
	{
		category = ItemCategory.HELMET;
		weaponViewButton.color = defaultColor;
		armorViewButton.color = defaultColor;
		toolViewButton.color = defaultColor;
		helmetViewButton.color = selectedColor;
		LoadItemsByOrdering();
	}

	private void LoadItemsByOrdering()
	{
		// Destroy All Child
		CleanSlots();

		// Keeps only items of the current tab that the player still owns; an item whose amount has
		// dropped to zero disappears on the next reload.
		int length = DataManager.Instance.items.Length;
		List<ItemData> itemList = new List<ItemData>();
		for (int i = 0; i < length; i++)
		{
			ItemData item = DataManager.Instance.items[i];

			if (item.category == category && item.amount > 0)
			{
				itemList.Add(item);
			}
		}

		// Order comes from the ItemDataPriceComparaer instance held in comparaer.
		itemList.Sort(comparaer);

		// Each tab has its own slot prefab, chosen once per reload.
		GameObject slotPrefab = null;
		if (category == ItemCategory.WEAPON)
		{
			slotPrefab = slotWeaponPrefab;
		}
		else if (category == ItemCategory.TOOL)
		{
			slotPrefab = slotToolPrefab;
		}
		else if (category == ItemCategory.ARMOR)
		{
			slotPrefab = slotArmorPrefab;
		}
		else if (category == ItemCategory.HELMET)
		{
			slotPrefab = slotHelmetPrefab;
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			// Instantiate n-th Slot Prefab
			GameObject slot = Instantiate(slotPrefab, scrollViewTransform);
			slot.GetComponent<SlotDefault>().SetSlotAttr(itemList[i]);
			// The listener takes no arguments; the clicked slot is found later through the
			// EventSystem's selected object.
			slot.GetComponent<Button>().onClick.AddListener(OnSlotClickEventListener);

			// Checks against all four equipped names whatever the tab, so an equipped item is
			// still listed but its slot can't be clicked and so can't be picked for recycling.
			if (itemList[i].name.CompareTo(DataManager.Instance.playerData.weapon) == 0)
			{
				// skip
				slot.GetComponent<Button>().interactable = false;
				continue;
			}
			else if (itemList[i].name.CompareTo(DataManager.Instance.playerData.tool) == 0)
			{
				// skip
				slot.GetComponent<Button>().interactable = false;
				continue;
			}
			else if (itemList[i].name.CompareTo(DataManager.Instance.playerData.armor) == 0)
			{
				// skip
				slot.GetComponent<Button>().interactable = false;
				continue;
			}
			else if (itemList[i].name.CompareTo(DataManager.Instance.playerData.helmet) == 0)
			{
				// skip
				slot.GetComponent<Button>().interactable = false;
				continue;
			}
			else
			{
				slot.GetComponent<Button>().interactable = true;
			}
		}

		// Uses the full list count, disabled slots included, since every item got a slot.
		ResizingScrollViewer(itemList.Count);
	}

	private void ResizingScrollViewer(int childCount)
	{
		scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 6;

		// Rows are rounded up at six per row; each row is 300 high with 15 between rows plus 20 of
		// padding, e.g. 13 items give 3 rows and 900 + 30 + 20 = 950. Below 680 the height is held
		// at 680, so 7 items (2 rows, 635) and an empty list (0 rows, 5) both give 680.
		int row = (childCount + 5) / 6;
		float height = (row * 300) + (row - 1) * 15 + 20;

		if (height < 680)
		{
			height = 680;
		}

		// Only the height changes; the width is kept.
		scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
	}

	public void OnBackButtonClick()
	{
		// Reverses the flags and banner hiding done in ShowRecyclePanel, then deactivates every
		// sub-view so the next open starts with none of them showing.
		GameManager.isPaused = false;
		GameManager.isUIOpen = false;
		if (HudManager.Instance.IsAdsOn()) AdmobManager.instance.ShowBannerView();
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

		reycleExchanger.gameObject.SetActive(false);
		recycleViewer.gameObject.SetActive(false);
		weaponViewer.gameObject.SetActive(false);
		armorViewer.gameObject.SetActive(false);
		toolViewer.gameObject.SetActive(false);
		helmetViewer.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
	}

	void CleanSlots()
	{
		// Destroy takes effect only at the end of the frame, so DetachChildren also unparents the
		// old slots at once; otherwise they would still take grid cells while the new slots are
		// added in the same call.
		for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
		{
			Destroy(scrollViewTransform.GetChild(i).gameObject);
		}

		scrollViewTransform.DetachChildren();
	}

	public void OnSlotClickEventListener()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		// The clicked button is the selected object; if nothing is selected the click does
		// nothing.
		GameObject selectedSlot = EventSystem.current.currentSelectedGameObject;
		if (selectedSlot)
		{
			// Making the overlay opaque and letting it take pointer input also blocks clicks on
			// the slots beneath it.
			equipmentViewer.GetComponent<CanvasGroup>().alpha = 1;
			equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;
			currentItemData = selectedSlot.GetComponent<SlotDefault>().GetItemData();

			// Same remove-then-add pattern as in ShowRecyclePanel, so the handler is never
			// attached twice.
			recycleViewer.OnConfirmButtonEvent -= OnConfirmButtonClick;
			recycleViewer.OnConfirmButtonEvent += OnConfirmButtonClick;
			recycleViewer.gameObject.SetActive(true);
			recycleViewer.ShowRecycler(currentItemData);
		}
	}

	/******************************************************
	 * View Button Events
	 ******************************************************/

	public void OnViewButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		// The recycle viewer is hidden while a detail viewer is open; the detail viewer's cancel
		// event calls OnCancelButtonClick, which shows it again.
		recycleViewer.gameObject.SetActive(false);

		// Chosen by the stored item's own category, which matches the tab because the list is
		// filtered by it.
		if (currentItemData.category == ItemCategory.WEAPON)
		{
			weaponViewer.gameObject.SetActive(true);
			weaponViewer.ShowCraftWeapon(currentItemData);
			weaponViewer.OnCancelButtonEvent -= OnCancelButtonClick;
			weaponViewer.OnCancelButtonEvent += OnCancelButtonClick;
		}
		else if (currentItemData.category == ItemCategory.ARMOR)
		{
			armorViewer.gameObject.SetActive(true);
			armorViewer.ShowCraftArmor(currentItemData);
			armorViewer.OnCancelButtonEvent -= OnCancelButtonClick;
			armorViewer.OnCancelButtonEvent += OnCancelButtonClick;
		}
		else if (currentItemData.category == ItemCategory.TOOL)
		{
			toolViewer.gameObject.SetActive(true);
			toolViewer.ShowCraftTool(currentItemData);
			toolViewer.OnCancelButtonEvent -= OnCancelButtonClick;
			toolViewer.OnCancelButtonEvent += OnCancelButtonClick;
		}
		else if (currentItemData.category == ItemCategory.HELMET)
		{
			helmetViewer.gameObject.SetActive(true);
			helmetViewer.ShowCraftHelmet(currentItemData);
			helmetViewer.OnCancelButtonEvent -= OnCancelButtonClick;
			helmetViewer.OnCancelButtonEvent += OnCancelButtonClick;
		}
	}

	public void OnConfirmButtonClick()
	{
		// Reached through the confirm event of either the recycle viewer or the exchanger; saving
		// first and rebuilding the list last makes the coin text and slots reflect the current
		// amounts.
		DataManager.Instance.SaveItemData();
		coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
		equipmentViewer.GetComponent<CanvasGroup>().alpha = 0;
		equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
		recycleViewer.gameObject.SetActive(false);

		// Hides the detail viewer for the current tab; the recycle viewer was already hidden
		// above.
		if (category == ItemCategory.WEAPON)
		{
			weaponViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.ARMOR)
		{
			armorViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.TOOL)
		{
			toolViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.HELMET)
		{
			helmetViewer.gameObject.SetActive(false);
		}

		LoadItemsByOrdering();
	}

	public void OnCancelButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		// Brings back the recycle viewer that OnViewButtonClick hid; the detail viewer itself is
		// not hidden here.
		recycleViewer.gameObject.SetActive(true);
	}

	public void OnEquipmentCloseButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		// Closes the overlay the same way as a confirm, but without saving or reloading the list.
		equipmentViewer.GetComponent<CanvasGroup>().alpha = 0;
		equipmentViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
		recycleViewer.gameObject.SetActive(false);

		reycleExchanger.gameObject.SetActive(false);

		if (category == ItemCategory.WEAPON)
		{
			weaponViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.ARMOR)
		{
			armorViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.TOOL)
		{
			toolViewer.gameObject.SetActive(false);
		}
		else if (category == ItemCategory.HELMET)
		{
			helmetViewer.gameObject.SetActive(false);
		}
	}
}
