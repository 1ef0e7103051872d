/*
 * Runs a browsable dictionary UI with three stacked CanvasGroup layers: a category menu, a grid of
 * entry slots, and a detail page. Choosing a category fills its cached list from DataManager once,
 * marks which list the sort buttons act on, and redraws the grid by reusing slot children and
 * creating only the missing ones. Clicking a slot builds the matching detail page (field, monster,
 * mineral or equipment) and then shows that layer; buttons on a detail page rebuild the same page
 * in place for the linked entry. Close and Escape step back one layer at a time, unloading the
 * scene from the menu layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Every page builder writes into the same shared text fields and slot containers, so each one must
/// set or hide every section it does not use, or the previous page's content stays visible.
/// </summary>
public class DictionaryPanel : MonoBehaviour
{
    /// <summary>
    /// Taken from DataManager.Instance in Start; every lookup, translation and data sheet read in
    /// this class goes through it.
    /// </summary>
    private DataManager dataManager;

    [Header("Sort Button")]
    public GameObject sortByPriceButton;

    public GameObject sortByNameButton;

    public GameObject sortByLevelButton;

    [Header("Slot Transform")]
    public DictionarySlot slotPrefab;

    /// <summary>
    /// Parent of the grid slots; children are pooled across categories, and its height is
    /// recomputed from the row count each time a grid is drawn.
    /// </summary>
    public RectTransform slotTransform;

    /// <summary>
    /// One of three layers; a layer counts as visible when its alpha is exactly 1, and
    /// OnCloseButtonClick relies on that to know where to go back to.
    /// </summary>
    public CanvasGroup slotLayout;

    [Header("Menu")]
    public CanvasGroup menuLayout;

    public Button mineralButton;

    [Header("Dictionary")]
    public CanvasGroup dictionaryLayout;

    /// <summary>
    /// Scroll content of the detail page; its height is set from the summed heights of the visible
    /// sections, with a floor of 880.
    /// </summary>
    public RectTransform dictionaryContents;

    /// <summary>
    /// Prefab for the link buttons inside the field, monster, goods and materials sections; the
    /// craft and melt sections reuse fixed children instead.
    /// </summary>
    public DictionaryButton buttonPrefab;

    /// <summary>
    /// Shown as the page picture for field rows and as the icon on every field link button.
    /// </summary>
    public Sprite fieldImage;

    /// <summary>
    /// Page picture used when the opened name is found in the mine sheet rather than the field
    /// sheet.
    /// </summary>
    public Sprite mineImage;

    public Image objectImage;

    /// <summary>
    /// Value texts of the page header; their meaning changes per page, and the matching label texts
    /// below are rewritten by every page builder.
    /// </summary>
    public Text objectNameText;

    public Text object1Text;

    public Text object2Text;

    public Text object3Text;

    public Text object4Text;

    /// <summary>
    /// Label texts paired with the header values; each page builder fills them with translated
    /// captions before setting the values.
    /// </summary>
    public Text objectTransNameText;

    public Text objectTrans1Text;

    public Text objectTrans2Text;

    public Text objectTrans3Text;

    public Text objectTrans4Text;

    /// <summary>
    /// Caption above specSlot; set for armor, helmet, tool and weapon pages but not for gems.
    /// </summary>
    public Text specTitleText;

    /// <summary>
    /// The spec section exists only on equipment pages; every other page builder hides this bar and
    /// specSlot.
    /// </summary>
    public GameObject specBar;

    /// <summary>
    /// Expected to hold at least five children, each with a label Text at child 0 and a value Text
    /// at child 1; rows are addressed by index.
    /// </summary>
    public RectTransform specSlot;

    /// <summary>
    /// Craft and melt sections are filled from fixed children, so craftSlot and meltSlot each need
    /// at least five of them.
    /// </summary>
    public GameObject craftBar;

    public RectTransform craftSlot;

    public GameObject meltBar;

    public RectTransform meltSlot;

    /// <summary>
    /// Lists fields and mines; the caption in fieldText differs between the gather list on item
    /// pages and the respawn list on monster pages.
    /// </summary>
    public GameObject fieldBar;

    public Text fieldText;

    public RectTransform fieldSlot;

    public GameObject monsterBar;

    public Text monsterText;

    public RectTransform monsterSlot;

    /// <summary>
    /// The goods section is reused for three purposes: minerals of a field, rewards of a monster,
    /// and items crafted from an item, with goodsText rewritten each time.
    /// </summary>
    public GameObject goodsBar;

    public Text goodsText;

    public RectTransform goodsSlot;

    /// <summary>
    /// Shown only from LoadDictionaryPage; the field and monster page builders hide it
    /// unconditionally.
    /// </summary>
    public GameObject materialsBar;

    public Text materialsText;

    public RectTransform materialsSlot;

    /// <summary>
    /// Records the category last opened from the menu; the sort handlers use it to pick which
    /// cached list to sort and redraw.
    /// </summary>
    private DictionaryMode OpenMode;

    /// <summary>
    /// Per-category caches, filled on first open and sorted in place, so a chosen order remains
    /// when the category is opened again.
    /// </summary>
    private List<ItemData> sortingGems = new List<ItemData>();

    private List<ItemData> sortingBullets = new List<ItemData>();

    private List<ItemData> sortingHelmets = new List<ItemData>();

    private List<ItemData> sortingTools = new List<ItemData>();

    private List<ItemData> sortingSwords = new List<ItemData>();

    private List<ItemData> sortingGuns = new List<ItemData>();

    private List<ItemData> sortingArmors = new List<ItemData>();

    /// <summary>
    /// Filled in Start rather than lazily, because LoadDictionaryPage searches it for craft and
    /// melt links even before the mineral category is opened.
    /// </summary>
    private List<ItemData> sortingMinerals = new List<ItemData>();

    /// <summary>
    /// Built from the enemy sheet rather than the item array, with each monster's translated alias
    /// and prefab image resolved up front.
    /// </summary>
    private List<MonsterData> sortingMonsters = new List<MonsterData>();

    /// <summary>
    /// One comparer instance of each kind is created once and reused for every Sort call.
    /// </summary>
    private ItemDataNameComparaer sortNameComparaer = new ItemDataNameComparaer();

    private ItemDataPriceComparaer sortPriceComparaer = new ItemDataPriceComparaer();

    private ItemDataLevelComparaer sortLevelComparaer = new ItemDataLevelComparaer();

    private MonsterNameComparaer sortMonsterNameComparaer = new MonsterNameComparaer();

    private MonsterLevelComparaer sortMonsterLevelComparaer = new MonsterLevelComparaer();

    /// <summary>
    /// Sets the opening state: menu visible and clickable, slot grid and detail page hidden and not
    /// receiving raycasts.
    /// </summary>
    private void Start()
    {
        dataManager = DataManager.Instance;
        // Reset to false only when OnCloseButtonClick unloads the scene.
        GameManager.isSceneOpen = true;
        // Keeps only MINERAL items from the full item array; later lookups for goods and materials
        // depend on this list being filled here.
        sortingMinerals = new List<ItemData>(Array.FindAll(dataManager.items, item => item.category == ItemCategory.MINERAL));
        // Alpha shows or hides a layer and blocksRaycasts decides whether it takes clicks; both
        // are always set together so a hidden layer never swallows input.
        menuLayout.blocksRaycasts = true;
        menuLayout.alpha = 1f;
        slotLayout.blocksRaycasts = false;
        slotLayout.alpha = 0f;
        dictionaryLayout.blocksRaycasts = false;
        dictionaryLayout.alpha = 0f;
    }

    /// <summary>
    /// Escape behaves exactly like the close button, so each key press steps back one layer.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClick();
        }
    }

    /// <summary>
    /// Steps back one layer: detail page to grid, grid to menu, menu to unloading the scene. The
    /// alpha checks compare against exactly 1, so layers must only ever be set to 0 or 1.
    /// </summary>
    public void OnCloseButtonClick()
    {
        // The detail page is checked first because it is the innermost layer; closing it reveals
        // the grid underneath without rebuilding it.
        if (dictionaryLayout.alpha == 1f)
        {
            dictionaryLayout.blocksRaycasts = false;
            dictionaryLayout.alpha = 0f;
            slotLayout.blocksRaycasts = true;
            slotLayout.alpha = 1f;
        }
        else if (slotLayout.alpha == 1f)
        {
            // Returns to the menu but keeps the grid children and cached lists, so reopening a
            // category reuses them.
            menuLayout.blocksRaycasts = true;
            menuLayout.alpha = 1f;
            slotLayout.blocksRaycasts = false;
            slotLayout.alpha = 0f;
        }
        else
        {
			// Unloads by the fixed scene name "UIDictionaryPanel", so the panel must live in a
			// scene loaded under that name.
			UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("UIDictionaryPanel");
            GameManager.isSceneOpen = false;
        }
    }

    /// <summary>
    /// Each OnMenu handler follows the same sequence: set OpenMode, pick the visible sort buttons,
    /// switch from menu to grid, fill the cache if empty, then draw the grid.
    /// </summary>
    public void OnMenuMineralButtonClick()
    {
        OpenMode = DictionaryMode.MINERAL;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        // Only runs while the cache is empty; since Start already fills it, this matters only when
        // the item array holds no minerals, in which case it is rescanned on each open.
        if (sortingMinerals.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.MINERAL)
                {
                    sortingMinerals.Add(dataManager.items[i]);
                }
            }
        }

        // Draws from the cached list in its current order, which may have been changed by an
        // earlier sort.
        ViewAllMinerals();
    }

    /// <summary>
    /// Tools show price and name sorting; the level button is hidden because
    /// OnSortByLevelButtonClick handles only monsters and gems.
    /// </summary>
    public void OnMenuToolButtonClick()
    {
        OpenMode = DictionaryMode.TOOL;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        // The scan walks the whole item array once; later opens skip it because the list is no
        // longer empty.
        if (sortingTools.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.TOOL)
                {
                    sortingTools.Add(dataManager.items[i]);
                }
            }
        }

        // Tool slots open the equipment page, which includes the spec section.
        ViewAllTools();
    }

    /// <summary>
    /// Swords and guns share the WEAPON category and are split by the WeaponParam.Type string.
    /// </summary>
    public void OnMenuSwordButtonClick()
    {
        OpenMode = DictionaryMode.SWORD;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingSwords.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                // Type must equal "SWORD" exactly; CompareTo is culture-sensitive, and any weapon
                // with another Type goes to neither this list nor the gun list unless it equals
                // "GUN".
                if (dataManager.items[i].category == ItemCategory.WEAPON && dataManager.items[i].WeaponParam.Type.CompareTo("SWORD") == 0)
                {
                    sortingSwords.Add(dataManager.items[i]);
                }
            }
        }

        ViewAllSwords();
    }

    /// <summary>
    /// Same sequence as the sword handler, filtering on a Type of "GUN".
    /// </summary>
    public void OnMenuGunButtonClick()
    {
        OpenMode = DictionaryMode.GUN;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingGuns.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                // Reads WeaponParam only after the category test has passed, so non-weapon items
                // are never asked for weapon data.
                if (dataManager.items[i].category == ItemCategory.WEAPON && dataManager.items[i].WeaponParam.Type.CompareTo("GUN") == 0)
                {
                    sortingGuns.Add(dataManager.items[i]);
                }
            }
        }

        ViewAllGuns();
    }

    /// <summary>
    /// Helmets are filtered by their own HELMET category, separate from ARMOR.
    /// </summary>
    public void OnMenuHelmetButtonClick()
    {
        OpenMode = DictionaryMode.HELMET;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingHelmets.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.HELMET)
                {
                    sortingHelmets.Add(dataManager.items[i]);
                }
            }
        }

        ViewAllHelmets();
    }

    /// <summary>
    /// Armor slots open the equipment page with the armor spec rows.
    /// </summary>
    public void OnMenuArmorButtonClick()
    {
        OpenMode = DictionaryMode.ARMOR;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingArmors.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.ARMOR)
                {
                    sortingArmors.Add(dataManager.items[i]);
                }
            }
        }

        ViewAllArmors();
    }

    /// <summary>
    /// Monsters have no price, so the price button is hidden and name and level sorting are
    /// offered.
    /// </summary>
    public void OnMenuMonsterButtonClick()
    {
        OpenMode = DictionaryMode.MONSTER;
        sortByPriceButton.SetActive(false);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(true);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingMonsters.Count == 0)
        {
            // Only the first sheet of the enemy data is read; every row becomes one entry, with no
            // category filter.
            int count = dataManager.sheetEnemy.sheets[0].list.Count;
            for (int i = 0; i < count; i++)
            {
                MonsterData monsterData = new MonsterData();
                monsterData.level = dataManager.sheetEnemy.sheets[0].list[i].Level;
                monsterData.monsterName = dataManager.sheetEnemy.sheets[0].list[i].Name;
                // The alias is resolved once here and then reused by every redraw and sort.
                monsterData.monsterAlias = dataManager.GetTranslation(monsterData.monsterName);
                // The prefab index maps the sheet name to an Enemy prefab whose enemyImage becomes
                // the slot picture.
                int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterData.monsterName);
                Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
                monsterData.monsterImage = enemy.enemyImage;
                sortingMonsters.Add(monsterData);
            }
        }

        ViewAllMonsters();
    }

    /// <summary>
    /// Bullets are shown like minerals: their slots open the mineral page, which has no spec
    /// section.
    /// </summary>
    public void OnMenuBulletButtonClick()
    {
        OpenMode = DictionaryMode.BULLET;
        sortByPriceButton.SetActive(true);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(false);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingBullets.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.BULLET)
                {
                    sortingBullets.Add(dataManager.items[i]);
                }
            }
        }

        ViewAllBullets();
    }

    /// <summary>
    /// Gems offer level and name sorting but not price, matching the cases handled in the sort
    /// handlers.
    /// </summary>
    public void OnMenuGemButtonClick()
    {
        OpenMode = DictionaryMode.GEM;
        sortByPriceButton.SetActive(false);
        sortByNameButton.SetActive(true);
        sortByLevelButton.SetActive(true);
        menuLayout.blocksRaycasts = false;
        menuLayout.alpha = 0f;
        slotLayout.blocksRaycasts = true;
        slotLayout.alpha = 1f;
        if (sortingGems.Count == 0)
        {
            int itemCount = dataManager.items.Length;
            for (int i = 0; i < itemCount; i++)
            {
                if (dataManager.items[i].category == ItemCategory.GEM)
                {
                    sortingGems.Add(dataManager.items[i]);
                }
            }
        }

        // Gem slots open the equipment page, where the spec rows are filled from GemParam.
        ViewAllGems();
    }

    /// <summary>
    /// Redraws the grid from sortingMonsters: existing children are reused in order, missing ones
    /// are created, extra ones are hidden, then the grid height follows the row count.
    /// </summary>
    private void ViewAllMonsters()
    {
        int count = sortingMonsters.Count;
        for (int i = 0; i < count; i++)
        {
            // Children below the current child count are reused; after an Instantiate the count
            // grows, so later indices keep landing in the creation branch.
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                // The third argument is the sheet name, stored as slotName so the click handler
                // can look the monster up again.
                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingMonsters[i].monsterAlias, sortingMonsters[i].monsterImage, sortingMonsters[i].monsterName);
                // Pooled children may still carry a handler from a different category, so
                // listeners are cleared before the monster handler is attached.
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnMonsterClickEventListener);
            }
            else
            {
                // New slots have no earlier listener, so they only need AddListener.
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingMonsters[i].monsterAlias, sortingMonsters[i].monsterImage, sortingMonsters[i].monsterName);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnMonsterClickEventListener);
            }
        }
        // Hides every child beyond the entry count, for example after switching from a category of
        // 30 to one of 12, children 12 to 29 are hidden.
        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        // Rounds up to full rows of seven: 15 entries give 2 + 1 = 3 rows and 22 entries give 3 +
        // 1 = 4 rows.
        int rowCount = sortingMonsters.Count / 7 + ((sortingMonsters.Count % 7 > 0) ? 1 : 0);
        // With no entries the height is left as it was from the previous grid.
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            // Each row is 220 high with a floor of three rows: 3 rows stay at 660, 4 rows become
            // 880.
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the monster grid, using each gem's alias, image and item name.
    /// </summary>
    private void ViewAllGems()
    {
        int count = sortingGems.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingGems[i].itemAlias, sortingGems[i].image, sortingGems[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                // Gems use the equipment click handler, which opens the page with the spec
                // section.
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingGems[i].itemAlias, sortingGems[i].image, sortingGems[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingGems.Count / 7 + ((sortingGems.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached tool list.
    /// </summary>
    private void ViewAllTools()
    {
        int count = sortingTools.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingTools[i].itemAlias, sortingTools[i].image, sortingTools[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingTools[i].itemAlias, sortingTools[i].image, sortingTools[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingTools.Count / 7 + ((sortingTools.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached helmet list.
    /// </summary>
    private void ViewAllHelmets()
    {
        int count = sortingHelmets.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingHelmets[i].itemAlias, sortingHelmets[i].image, sortingHelmets[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingHelmets[i].itemAlias, sortingHelmets[i].image, sortingHelmets[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingHelmets.Count / 7 + ((sortingHelmets.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached armor list.
    /// </summary>
    private void ViewAllArmors()
    {
        int count = sortingArmors.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingArmors[i].itemAlias, sortingArmors[i].image, sortingArmors[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingArmors[i].itemAlias, sortingArmors[i].image, sortingArmors[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingArmors.Count / 7 + ((sortingArmors.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached sword list.
    /// </summary>
    private void ViewAllSwords()
    {
        int count = sortingSwords.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingSwords[i].itemAlias, sortingSwords[i].image, sortingSwords[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingSwords[i].itemAlias, sortingSwords[i].image, sortingSwords[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingSwords.Count / 7 + ((sortingSwords.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached gun list.
    /// </summary>
    private void ViewAllGuns()
    {
        int count = sortingGuns.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingGuns[i].itemAlias, sortingGuns[i].image, sortingGuns[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingGuns[i].itemAlias, sortingGuns[i].image, sortingGuns[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnEquipmentClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingGuns.Count / 7 + ((sortingGuns.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other item grids, drawn from the cached bullet list.
    /// </summary>
    private void ViewAllBullets()
    {
        int count = sortingBullets.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingBullets[i].itemAlias, sortingBullets[i].image, sortingBullets[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                // Bullets are attached to the mineral handler, so their page shows price, craft,
                // melt and source sections but no spec rows.
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnMineralClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingBullets[i].itemAlias, sortingBullets[i].image, sortingBullets[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnMineralClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingBullets.Count / 7 + ((sortingBullets.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Same pooling and sizing as the other grids, drawn from sortingMinerals, which
    /// LoadDictionaryPage also reads.
    /// </summary>
    private void ViewAllMinerals()
    {
        int count = sortingMinerals.Count;
        for (int i = 0; i < count; i++)
        {
            if (i < slotTransform.childCount)
            {
                if (!slotTransform.GetChild(i).gameObject.activeSelf)
                {
                    slotTransform.GetChild(i).gameObject.SetActive(true);
                }

                slotTransform.GetChild(i).GetComponent<DictionarySlot>().SetDictionarySlotAttr(sortingMinerals[i].itemAlias, sortingMinerals[i].image, sortingMinerals[i].name);
                slotTransform.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
                slotTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(OnMineralClickEventListener);
            }
            else
            {
                DictionarySlot dictionarySlot = Instantiate(slotPrefab, slotTransform);
                dictionarySlot.SetDictionarySlotAttr(sortingMinerals[i].itemAlias, sortingMinerals[i].image, sortingMinerals[i].name);
                dictionarySlot.GetComponent<Button>().onClick.AddListener(OnMineralClickEventListener);
            }
        }

        int childCount = slotTransform.childCount;
        for (int j = count; j < childCount; j++)
        {
            if (slotTransform.GetChild(j).gameObject.activeSelf)
            {
                slotTransform.GetChild(j).gameObject.SetActive(false);
            }
        }

        int rowCount = sortingMinerals.Count / 7 + ((sortingMinerals.Count % 7 > 0) ? 1 : 0);
        if (rowCount > 0)
        {
            int height = rowCount * 220;
            if (height < 660)
            {
                height = 660;
            }

            slotTransform.sizeDelta = new Vector2(slotTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Sorts the list matching OpenMode in place and redraws it; monsters use their own comparer,
    /// every item list shares the item name comparer.
    /// </summary>
    public void OnSortByNameButtonClick()
    {
        if (OpenMode == DictionaryMode.MONSTER)
        {
            // Sorting changes the cached list itself, so the new order is also what the next open
            // of this category shows.
            sortingMonsters.Sort(sortMonsterNameComparaer);
            ViewAllMonsters();
        }
        else if (OpenMode == DictionaryMode.MINERAL)
        {
            // Reordering sortingMinerals also changes the order in which goods and materials links
            // are found on item pages.
            sortingMinerals.Sort(sortNameComparaer);
            ViewAllMinerals();
        }
        else if (OpenMode == DictionaryMode.ARMOR)
        {
            sortingArmors.Sort(sortNameComparaer);
            ViewAllArmors();
        }
        else if (OpenMode == DictionaryMode.HELMET)
        {
            sortingHelmets.Sort(sortNameComparaer);
            ViewAllHelmets();
        }
        else if (OpenMode == DictionaryMode.TOOL)
        {
            sortingTools.Sort(sortNameComparaer);
            ViewAllTools();
        }
        else if (OpenMode == DictionaryMode.SWORD)
        {
            sortingSwords.Sort(sortNameComparaer);
            ViewAllSwords();
        }
        else if (OpenMode == DictionaryMode.GUN)
        {
            sortingGuns.Sort(sortNameComparaer);
            ViewAllGuns();
        }
        else if (OpenMode == DictionaryMode.BULLET)
        {
            sortingBullets.Sort(sortNameComparaer);
            ViewAllBullets();
        }
        else if (OpenMode == DictionaryMode.GEM)
        {
            sortingGems.Sort(sortNameComparaer);
            ViewAllGems();
        }
    }

    /// <summary>
    /// Handles every item category except gems; in MONSTER or GEM mode nothing is sorted, and the
    /// price button is hidden there anyway.
    /// </summary>
    public void OnSortByPriceButtonClick()
    {
        if (OpenMode == DictionaryMode.MINERAL)
        {
            sortingMinerals.Sort(sortPriceComparaer);
            ViewAllMinerals();
        }
        else if (OpenMode == DictionaryMode.ARMOR)
        {
            sortingArmors.Sort(sortPriceComparaer);
            ViewAllArmors();
        }
        else if (OpenMode == DictionaryMode.HELMET)
        {
            sortingHelmets.Sort(sortPriceComparaer);
            ViewAllHelmets();
        }
        else if (OpenMode == DictionaryMode.TOOL)
        {
            sortingTools.Sort(sortPriceComparaer);
            ViewAllTools();
        }
        else if (OpenMode == DictionaryMode.SWORD)
        {
            sortingSwords.Sort(sortPriceComparaer);
            ViewAllSwords();
        }
        else if (OpenMode == DictionaryMode.GUN)
        {
            sortingGuns.Sort(sortPriceComparaer);
            ViewAllGuns();
        }
        else if (OpenMode == DictionaryMode.BULLET)
        {
            sortingBullets.Sort(sortPriceComparaer);
            ViewAllBullets();
        }
    }

    /// <summary>
    /// Only monsters and gems have a level sort; other modes leave their lists untouched.
    /// </summary>
    public void OnSortByLevelButtonClick()
    {
        if (OpenMode == DictionaryMode.MONSTER)
        {
            sortingMonsters.Sort(sortMonsterLevelComparaer);
            ViewAllMonsters();
        }
        else if (OpenMode == DictionaryMode.GEM)
        {
            sortingGems.Sort(sortLevelComparaer);
            ViewAllGems();
        }
    }

    /// <summary>
    /// Handler for link buttons on a detail page that point at items; the page is rebuilt in place,
    /// so the layers are not switched.
    /// </summary>
    public void OnDictionaryButtonMineralClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        // Listeners take no arguments, so the clicked button is found through the EventSystem's
        // selected object; if nothing is selected the click is ignored.
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionaryButton>().slotName;
            ItemData itemData = dataManager.GetItemData(slotName);
            // WEAPON, TOOL, ARMOR, GEM and HELMET open the page with the spec section; MINERAL and
            // BULLET open the page without it; any other category leaves the page unchanged.
            switch (itemData.category)
            {
                case ItemCategory.WEAPON:
                case ItemCategory.TOOL:
                case ItemCategory.ARMOR:
                case ItemCategory.GEM:
                case ItemCategory.HELMET:
                    OpenEquipmentDictionaryPage(itemData);
                    break;
                case ItemCategory.MINERAL:
                case ItemCategory.BULLET:
                    OpenMineralDictionaryPage(itemData);
                    break;
            }
        }
    }

    /// <summary>
    /// Handler for monster link buttons; slotName holds the sheet name of the monster and the page
    /// is rebuilt for it in place.
    /// </summary>
    public void OnDictionaryButtonMonsterClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionaryButton>().slotName;
            OpenMonsterDictionaryPage(slotName);
        }
    }

    /// <summary>
    /// Handler for field link buttons; slotName may name either a field row or a mine row, which
    /// OpenFieldDictionaryPage tells apart.
    /// </summary>
    public void OnDictionaryButtonFieldClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionaryButton>().slotName;
            OpenFieldDictionaryPage(slotName);
        }
    }

    /// <summary>
    /// Builds the page for a field or mine: header values from its sheet row, then buttons for its
    /// minerals and monsters, then the content height.
    /// </summary>
    private void OpenFieldDictionaryPage(string fieldName)
    {
        objectTransNameText.text = dataManager.GetTranslation("DictionaryName");
        objectTrans1Text.text = dataManager.GetTranslation("EnterLevel");
        objectTrans2Text.text = dataManager.GetTranslation("DictionaryMinerals");
        objectTrans3Text.text = dataManager.GetTranslation("DictionaryMonsters");
        objectTrans4Text.text = dataManager.GetTranslation("DictionaryBossMonster");
        // Base height of the header area; each shown section below adds its grid height plus 80.
        int contentsHeight = 180;
        // Spec, craft, melt and field sections do not apply to a field page, so they are hidden
        // before the page is filled.
        if (specBar.gameObject.activeSelf)
        {
            specBar.gameObject.SetActive(false);
        }

        if (specSlot.gameObject.activeSelf)
        {
            specSlot.gameObject.SetActive(false);
        }

        if (craftBar.gameObject.activeSelf)
        {
            craftBar.gameObject.SetActive(false);
        }

        if (craftSlot.gameObject.activeSelf)
        {
            craftSlot.gameObject.SetActive(false);
        }

        if (meltBar.gameObject.activeSelf)
        {
            meltBar.gameObject.SetActive(false);
        }

        if (meltSlot.gameObject.activeSelf)
        {
            meltSlot.gameObject.SetActive(false);
        }

        if (fieldBar.gameObject.activeSelf)
        {
            fieldBar.gameObject.SetActive(false);
        }

        if (fieldSlot.gameObject.activeSelf)
        {
            fieldSlot.gameObject.SetActive(false);
        }

        // Hidden without checking activeSelf first; SetActive(false) on an inactive object has no
        // further effect.
        materialsBar.SetActive(false);
        materialsSlot.gameObject.SetActive(false);

        List<string> mineralNames = new List<string>();
        List<string> monsterNames = new List<string>();
        // Both lookups run with the same name; a field row wins if both exist, because the mine
        // row is read only when the field lookup returns null.
        DataSheetField.Param fieldData = dataManager.GetFieldData(fieldName);
        DataSheetMine.Param mineData = dataManager.GetMineData(fieldName);
        if (fieldData != null)
        {
            objectImage.sprite = fieldImage;
            // Names are separated by single spaces; Split(' ') on an empty string returns one
            // empty entry, and two adjacent spaces yield an empty entry between them.
            string[] enemies = fieldData.Enemies.Split(' ');
            for (int i = 0; i < enemies.Length; i++)
            {
                monsterNames.Add(enemies[i]);
            }

            string[] minerals = fieldData.Minerals.Split(' ');
            for (int j = 0; j < minerals.Length; j++)
            {
                mineralNames.Add(minerals[j]);
            }

            objectNameText.text = dataManager.GetTranslation(fieldName);
            object1Text.text = "Lv." + dataManager.GetSceneEnteringLevel(fieldName);
            object2Text.text = fieldData.MaxMinerals.ToString();
            object3Text.text = fieldData.MaxEnemies.ToString();
            // The boss text depends only on whether Boss differs from the literal "UNDEFINED";
            // BossPercent is not consulted here.
            object4Text.text = ((fieldData.Boss.CompareTo("UNDEFINED") != 0) ? dataManager.GetTranslation("DictionaryBossMonsterLive") : dataManager.GetTranslation("DictionaryBossMonsterNone"));
        }
        else if (mineData != null)
        {
            string[] enemies = mineData.Enemies.Split(' ');
            for (int k = 0; k < enemies.Length; k++)
            {
                monsterNames.Add(enemies[k]);
            }

            string[] minerals = mineData.Minerals.Split(' ');
            for (int l = 0; l < minerals.Length; l++)
            {
                mineralNames.Add(minerals[l]);
            }

            objectImage.sprite = mineImage;
            // The last two characters of the mine row name are dropped before the translation and
            // entering-level lookups, while the sheet row itself was found by the full name.
            string mineName = fieldName.Remove(fieldName.Length - 2, 2);
            objectNameText.text = dataManager.GetTranslation(mineName);
            object1Text.text = "Lv." + dataManager.GetSceneEnteringLevel(mineName);
            object2Text.text = mineData.MaxMinerals.ToString();
            object3Text.text = mineData.MaxEnemies.ToString();
            object4Text.text = ((mineData.Boss.CompareTo("UNDEFINED") != 0) ? dataManager.GetTranslation("DictionaryBossMonsterLive") : dataManager.GetTranslation("DictionaryBossMonsterNone"));
        }
        // Unlike the monster and item pages, the names here are not deduplicated, so a name listed
        // twice in the sheet gives two buttons.
        if (mineralNames.Count > 0)
        {
            if (!goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(true);
            }

            if (!goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(true);
            }

            goodsText.text = dataManager.GetTranslation("DictionaryMinerals");
            // Reuses existing goods buttons in order and creates only the missing ones; the amount
            // argument is 0 for every mineral here.
            for (int m = 0; m < mineralNames.Count; m++)
            {
                if (m < goodsSlot.childCount)
                {
                    if (!goodsSlot.GetChild(m).gameObject.activeSelf)
                    {
                        goodsSlot.GetChild(m).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(mineralNames[m]);
                    goodsSlot.GetChild(m).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, dataManager.GetItemData(mineralNames[m]).image, mineralNames[m], 0);
                }
                else
                {
                    string alias = dataManager.GetTranslation(mineralNames[m]);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, goodsSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, dataManager.GetItemData(mineralNames[m]).image, mineralNames[m], 0);
                    // A listener is attached only at creation; goods buttons are created with the
                    // item handler on every page, so reused ones already have the right one.
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMineralClickEventListener);
                }
            }
            // The loop bound reads childCount on every pass, but no children are created inside
            // it, so it hides every leftover button.
            for (int n = mineralNames.Count; n < goodsSlot.childCount; n++)
            {
                if (goodsSlot.GetChild(n).gameObject.activeSelf)
                {
                    goodsSlot.GetChild(n).gameObject.SetActive(false);
                }
            }

            // Rows of five, each 120 high, plus 10 for every full row: 7 names give 1×120 + 120 +
            // 1×10 = 250, 5 names give 120 + 0 + 10 = 130.
            int slotHeight = mineralNames.Count / 5 * 120 + ((mineralNames.Count % 5 > 0) ? 120 : 0) + mineralNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            goodsSlot.sizeDelta = new Vector2(goodsSlot.sizeDelta.x, slotHeight);
            // The 80 added on top of the grid height covers the section bar above it.
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(false);
            }

            if (goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(false);
            }
        }

        // Same pooling as the goods section; each monster's picture comes from its Enemy prefab
        // found through GetEnemyPrefabIdx.
        if (monsterNames.Count > 0)
        {
            if (!monsterBar.gameObject.activeSelf)
            {
                monsterBar.gameObject.SetActive(true);
            }

            if (!monsterSlot.gameObject.activeSelf)
            {
                monsterSlot.gameObject.SetActive(true);
            }

            monsterText.text = dataManager.GetTranslation("DictionaryMonsters");
            for (int i = 0; i < monsterNames.Count; i++)
            {
                if (i < monsterSlot.childCount)
                {
                    // The prefab lookup happens before the child is reactivated, so a name without
                    // a prefab fails before touching the child.
                    int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterNames[i]);
                    Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
                    if (!monsterSlot.GetChild(i).gameObject.activeSelf)
                    {
                        monsterSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(monsterNames[i]);
                    monsterSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, enemy.enemyImage, monsterNames[i], 0);
                }
                else
                {
                    int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterNames[i]);
                    Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
                    string alias = dataManager.GetTranslation(monsterNames[i]);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, monsterSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, enemy.enemyImage, monsterNames[i], 0);
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMonsterClickEventListener);
                }
            }
            for (int j = monsterNames.Count; j < monsterSlot.childCount; j++)
            {
                if (monsterSlot.GetChild(j).gameObject.activeSelf)
                {
                    monsterSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            // Same five-per-row formula as the goods grid: 3 monsters give 0 + 120 + 0 = 120.
            int slotHeight = monsterNames.Count / 5 * 120 + ((monsterNames.Count % 5 > 0) ? 120 : 0) + monsterNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            monsterSlot.sizeDelta = new Vector2(monsterSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (monsterBar.gameObject.activeSelf)
            {
                monsterBar.gameObject.SetActive(false);
            }

            if (monsterSlot.gameObject.activeSelf)
            {
                monsterSlot.gameObject.SetActive(false);
            }
        }

        // The detail area never shrinks below 880, even when no section is shown and the height
        // stayed at 180.
        if (contentsHeight < 880)
        {
            contentsHeight = 880;
        }

        dictionaryContents.sizeDelta = new Vector2(dictionaryContents.sizeDelta.x, contentsHeight);
    }

    /// <summary>
    /// Builds the page for one monster: header stats from its enemy sheet row, then where it
    /// appears, then what it drops.
    /// </summary>
    private void OpenMonsterDictionaryPage(string monsterName)
    {
        // Sections are added to this base of 180 in the same way as on the field page.
        int contentsHeight = 180;
        int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterName);
        Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
        DataSheetEnemy.Param enemyData = dataManager.GetEnemyData(monsterName);
        objectTransNameText.text = dataManager.GetTranslation("DictionaryName");
        objectTrans1Text.text = dataManager.GetTranslation("Level");
        objectTrans2Text.text = dataManager.GetTranslation("Strength");
        objectTrans3Text.text = dataManager.GetTranslation("Defence");
        objectTrans4Text.text = dataManager.GetTranslation("Weapon");
        objectImage.sprite = enemy.enemyImage;
        objectNameText.text = dataManager.GetTranslation(monsterName);
        object1Text.text = "Lv." + enemyData.Level;
        object2Text.text = enemyData.Power.ToString();
        object3Text.text = enemyData.Defence.ToString();
        // Any Weapon value other than exactly "Melee" is shown with the gun-type caption.
        object4Text.text = ((enemyData.Weapon.CompareTo("Melee") != 0) ? dataManager.GetTranslation("WeaponGunType") : dataManager.GetTranslation("WeaponSwordType"));
        // Spec, craft, melt and monster sections do not apply to a monster page, so they are
        // hidden before filling.
        if (specBar.gameObject.activeSelf)
        {
            specBar.gameObject.SetActive(false);
        }

        if (specSlot.gameObject.activeSelf)
        {
            specSlot.gameObject.SetActive(false);
        }

        if (craftBar.gameObject.activeSelf)
        {
            craftBar.gameObject.SetActive(false);
        }

        if (craftSlot.gameObject.activeSelf)
        {
            craftSlot.gameObject.SetActive(false);
        }

        if (meltBar.gameObject.activeSelf)
        {
            meltBar.gameObject.SetActive(false);
        }

        if (meltSlot.gameObject.activeSelf)
        {
            meltSlot.gameObject.SetActive(false);
        }

        if (monsterBar.gameObject.activeSelf)
        {
            monsterBar.gameObject.SetActive(false);
        }

        if (monsterSlot.gameObject.activeSelf)
        {
            monsterSlot.gameObject.SetActive(false);
        }

        materialsBar.SetActive(false);
        materialsSlot.gameObject.SetActive(false);

        // Collects, without duplicates, every field and mine that lists the monster among its
        // enemies or as a boss.
        List<string> fieldNames = new List<string>();
        int fieldCount = dataManager.sheetField.sheets[0].list.Count;
        for (int i = 0; i < fieldCount; i++)
        {
            string[] enemies = dataManager.sheetField.sheets[0].list[i].Enemies.Split(' ');
            for (int j = 0; j < enemies.Length; j++)
            {
                if (enemies[j].CompareTo(monsterName) == 0)
                {
                    string fieldName = dataManager.sheetField.sheets[0].list[i].Name;
                    if (!fieldNames.Contains(fieldName))
                    {
                        fieldNames.Add(fieldName);
                    }
                }
            }

            // A boss entry counts only when BossPercent is above zero, so a row naming the monster
            // as boss with a zero chance is skipped.
            if (dataManager.sheetField.sheets[0].list[i].BossPercent > 0f && monsterName.CompareTo(dataManager.sheetField.sheets[0].list[i].Boss) == 0)
            {
                string fieldName = dataManager.sheetField.sheets[0].list[i].Name;
                if (!fieldNames.Contains(fieldName))
                {
                    fieldNames.Add(fieldName);
                }
            }
        }

        // Mine rows are searched after field rows, so field names come first in the button order.
        int mineCount = dataManager.sheetMine.sheets[0].list.Count;
        for (int k = 0; k < mineCount; k++)
        {
            string[] enemies = dataManager.sheetMine.sheets[0].list[k].Enemies.Split(' ');
            for (int l = 0; l < enemies.Length; l++)
            {
                if (enemies[l].CompareTo(monsterName) == 0)
                {
                    string fieldName = dataManager.sheetMine.sheets[0].list[k].Name;
                    if (!fieldNames.Contains(fieldName))
                    {
                        fieldNames.Add(fieldName);
                    }
                }
            }

            if (dataManager.sheetMine.sheets[0].list[k].BossPercent > 0f && monsterName.CompareTo(dataManager.sheetMine.sheets[0].list[k].Boss) == 0)
            {
                string fieldName = dataManager.sheetMine.sheets[0].list[k].Name;
                if (!fieldNames.Contains(fieldName))
                {
                    fieldNames.Add(fieldName);
                }
            }
        }

        // The field section here lists places where the monster spawns, captioned with the respawn
        // text rather than the gather text.
        if (fieldNames.Count > 0)
        {
            if (!fieldBar.gameObject.activeSelf)
            {
                fieldBar.gameObject.SetActive(true);
            }

            if (!fieldSlot.gameObject.activeSelf)
            {
                fieldSlot.gameObject.SetActive(true);
            }

            fieldText.text = dataManager.GetTranslation("DictionaryRespawnField");
            for (int m = 0; m < fieldNames.Count; m++)
            {
                if (m < fieldSlot.childCount)
                {
                    if (!fieldSlot.GetChild(m).gameObject.activeSelf)
                    {
                        fieldSlot.GetChild(m).gameObject.SetActive(true);
                    }

                    // When the translation comes back empty the name is passed to
                    // Services.GetMineFloor for the caption, which applies to mine rows without
                    // their own translation.
                    string alias = dataManager.GetTranslation(fieldNames[m]);
                    if (alias == string.Empty)
                    {
                        alias = Services.GetMineFloor(fieldNames[m]);
                    }

                    fieldSlot.GetChild(m).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, fieldImage, fieldNames[m], 0);
                }
                else
                {
                    string alias = dataManager.GetTranslation(fieldNames[m]);
                    if (alias == string.Empty)
                    {
                        alias = Services.GetMineFloor(fieldNames[m]);
                    }

                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, fieldSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, fieldImage, fieldNames[m], 0);
                    // Field buttons always get the field handler, so a click opens the field page
                    // for the stored row name.
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonFieldClickEventListener);
                }
            }
            for (int n = fieldNames.Count; n < fieldSlot.childCount; n++)
            {
                if (fieldSlot.GetChild(n).gameObject.activeSelf)
                {
                    fieldSlot.GetChild(n).gameObject.SetActive(false);
                }
            }

            // Five-per-row height: 11 places give 2×120 + 120 + 2×10 = 380.
            int slotHeight = fieldNames.Count / 5 * 120 + ((fieldNames.Count % 5 > 0) ? 120 : 0) + fieldNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            fieldSlot.sizeDelta = new Vector2(fieldSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (fieldBar.gameObject.activeSelf)
            {
                fieldBar.gameObject.SetActive(false);
            }

            if (fieldSlot.gameObject.activeSelf)
            {
                fieldSlot.gameObject.SetActive(false);
            }
        }

        // Collects up to five rewards; a reward column holding "UNDEFINED" is skipped, others are
        // parsed by Services.GetRewardItem.
        List<RewardItem> rewards = new List<RewardItem>();
        if (enemyData.Reward1.CompareTo("UNDEFINED") != 0)
        {
            rewards.Add(Services.GetRewardItem(enemyData.Reward1));
        }

        if (enemyData.Reward2.CompareTo("UNDEFINED") != 0)
        {
            rewards.Add(Services.GetRewardItem(enemyData.Reward2));
        }

        if (enemyData.Reward3.CompareTo("UNDEFINED") != 0)
        {
            rewards.Add(Services.GetRewardItem(enemyData.Reward3));
        }

        if (enemyData.Reward4.CompareTo("UNDEFINED") != 0)
        {
            rewards.Add(Services.GetRewardItem(enemyData.Reward4));
        }

        if (enemyData.Reward5.CompareTo("UNDEFINED") != 0)
        {
            rewards.Add(Services.GetRewardItem(enemyData.Reward5));
        }

        // Rewards reuse the goods section with the reward caption, so the same buttons can serve
        // minerals, rewards or goods depending on the page.
        if (rewards.Count > 0)
        {
            if (!goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(true);
            }

            if (!goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(true);
            }

            goodsText.text = dataManager.GetTranslation("DictionaryRewardMineral");
            for (int i = 0; i < rewards.Count; i++)
            {
                if (i < goodsSlot.childCount)
                {
                    if (!goodsSlot.GetChild(i).gameObject.activeSelf)
                    {
                        goodsSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(rewards[i].itemName);
                    // Only a chance of exactly 100 passes the reward amount; any other chance
                    // passes -1 in its place.
                    if (rewards[i].chance == 100)
                    {
                        goodsSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, dataManager.GetItemData(rewards[i].itemName).image, rewards[i].itemName, rewards[i].reward);
                    }
                    else
                    {
                        goodsSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, dataManager.GetItemData(rewards[i].itemName).image, rewards[i].itemName, -1);
                    }
                }
                else
                {
                    string alias = dataManager.GetTranslation(rewards[i].itemName);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, goodsSlot);
                    if (rewards[i].chance == 100)
                    {
                        dictionaryButton.SetDictionaryButtonAttr(alias, dataManager.GetItemData(rewards[i].itemName).image, rewards[i].itemName, rewards[i].reward);
                    }
                    else
                    {
                        dictionaryButton.SetDictionaryButtonAttr(alias, dataManager.GetItemData(rewards[i].itemName).image, rewards[i].itemName, -1);
                    }

                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMineralClickEventListener);
                }
            }
            // Hides goods buttons left over from a longer earlier list.
            for (int j = rewards.Count; j < goodsSlot.childCount; j++)
            {
                if (goodsSlot.GetChild(j).gameObject.activeSelf)
                {
                    goodsSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            // Five-per-row height again: 1 to 5 rewards always give 120 plus 10 when exactly 5.
            int slotHeight = rewards.Count / 5 * 120 + ((rewards.Count % 5 > 0) ? 120 : 0) + rewards.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            goodsSlot.sizeDelta = new Vector2(goodsSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(false);
            }

            if (goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(false);
            }
        }

        // Same floor of 880 as the other pages before the content height is applied.
        if (contentsHeight < 880)
        {
            contentsHeight = 880;
        }

        dictionaryContents.sizeDelta = new Vector2(dictionaryContents.sizeDelta.x, contentsHeight);
    }

    /// <summary>
    /// Builds an item page that shows the spec section first: spec rows from the category's
    /// parameter block, then the sections shared with mineral pages.
    /// </summary>
    private void OpenEquipmentDictionaryPage(ItemData data)
    {
        int contentsHeight = 180;
        // The spec bar and rows are turned on here and turned off by every other page builder.
        if (!specBar.gameObject.activeSelf)
        {
            specBar.gameObject.SetActive(true);
        }

        if (!specSlot.gameObject.activeSelf)
        {
            specSlot.gameObject.SetActive(true);
        }

        // Armor, helmet and tool pages use four label and value rows and blank the fifth, so no
        // text from an earlier page remains.
        if (data.category == ItemCategory.ARMOR)
        {
            specTitleText.text = dataManager.GetTranslation("ArmorSpec");
            // Row labels go to child 0 and values to child 1 of each spec row.
            specSlot.GetChild(0).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Defence");
            specSlot.GetChild(0).GetChild(1).GetComponent<Text>().text = data.ArmorParam.Defence.ToString();
            specSlot.GetChild(1).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Avoid");
            specSlot.GetChild(1).GetChild(1).GetComponent<Text>().text = data.ArmorParam.Avoid.ToString();
            specSlot.GetChild(2).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("HpBonus");
            specSlot.GetChild(2).GetChild(1).GetComponent<Text>().text = data.ArmorParam.AdditionalHp.ToString();
            specSlot.GetChild(3).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("DefencePercent");
            // Percent fields are joined with "%" through string concatenation rather than ToString
            // formatting.
            specSlot.GetChild(3).GetChild(1).GetComponent<Text>().text = data.ArmorParam.defencePercent + "%";
            specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
        }
        else if (data.category == ItemCategory.HELMET)
        {
            specTitleText.text = dataManager.GetTranslation("HelmetSpec");
            specSlot.GetChild(0).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Defence");
            specSlot.GetChild(0).GetChild(1).GetComponent<Text>().text = data.HelmetParam.Defence.ToString();
            specSlot.GetChild(1).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Luck");
            specSlot.GetChild(1).GetChild(1).GetComponent<Text>().text = data.HelmetParam.Critical.ToString();
            specSlot.GetChild(2).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("HpBonus");
            specSlot.GetChild(2).GetChild(1).GetComponent<Text>().text = data.HelmetParam.AdditionalHp.ToString();
            specSlot.GetChild(3).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("HpPercent");
            specSlot.GetChild(3).GetChild(1).GetComponent<Text>().text = data.HelmetParam.HpPercent + "%";
            specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
        }
        else if (data.category == ItemCategory.TOOL)
        {
            specTitleText.text = dataManager.GetTranslation("ToolSpec");
            specSlot.GetChild(0).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Mining");
            specSlot.GetChild(0).GetChild(1).GetComponent<Text>().text = data.ToolParam.Power.ToString();
            specSlot.GetChild(1).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Accuracy");
            specSlot.GetChild(1).GetChild(1).GetComponent<Text>().text = data.ToolParam.Accuracy.ToString();
            specSlot.GetChild(2).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Luck");
            specSlot.GetChild(2).GetChild(1).GetComponent<Text>().text = data.ToolParam.Luck.ToString();
            specSlot.GetChild(3).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("MiningPercent");
            specSlot.GetChild(3).GetChild(1).GetComponent<Text>().text = data.ToolParam.miningPercent + "%";
            specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
        }
        else if (data.category == ItemCategory.WEAPON)
        {
            // The first four weapon rows are the same for swords and guns; only the title and the
            // fifth row depend on the type.
            specSlot.GetChild(0).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Power");
            specSlot.GetChild(0).GetChild(1).GetComponent<Text>().text = data.WeaponParam.damage.ToString();
            specSlot.GetChild(1).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Range");
            specSlot.GetChild(1).GetChild(1).GetComponent<Text>().text = data.WeaponParam.range + " m";
            specSlot.GetChild(2).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Rate");
            // The rate is followed by the translated word for seconds.
            specSlot.GetChild(2).GetChild(1).GetComponent<Text>().text = data.WeaponParam.rate + " " + dataManager.GetTranslation("Second");
            specSlot.GetChild(3).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("DamagePercent");
            specSlot.GetChild(3).GetChild(1).GetComponent<Text>().text = data.WeaponParam.dmgPercent + "%";
            // Only a Type of exactly "SWORD" blanks the fifth row; every other weapon type is
            // shown as a gun with its bullet name.
            if (data.WeaponParam.Type.CompareTo("SWORD") == 0)
            {
                specTitleText.text = dataManager.GetTranslation("SwordSpec");
                specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
                specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
            }
            else
            {
                specTitleText.text = dataManager.GetTranslation("GunSpec");
                specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = dataManager.GetTranslation("Bullet");
                // The bullet field is translated like any other item name.
                specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = dataManager.GetTranslation(data.WeaponParam.bullet);
            }
        }
        else if (data.category == ItemCategory.GEM)
        {
            // All five rows are blanked first because gem rows are filled only for stats above
            // zero, leaving the rest empty.
            specSlot.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(0).GetChild(1).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(1).GetChild(1).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(2).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(2).GetChild(1).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(3).GetChild(1).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
            specSlot.GetChild(4).GetChild(1).GetComponent<Text>().text = string.Empty;
            // idx is the next free spec row; it advances only when a stat is written, so rows are
            // packed without gaps. specSlot must have a child for every positive stat.
            int idx = 0;
            DataSheetGem.Param gemParam = data.GemParam;
            // Stats are checked in a fixed order, so a gem with Defence 3 and Coin 5 shows Defence
            // in row 0 and Coin in row 1.
            if (gemParam.Power > 0)
            {
                SetReservedValue(idx, "Power", gemParam.Power);
                idx++;
            }

            if (gemParam.Defence > 0)
            {
                SetReservedValue(idx, "Defence", gemParam.Defence);
                idx++;
            }

            if (gemParam.Mining > 0)
            {
                SetReservedValue(idx, "Mining", gemParam.Mining);
                idx++;
            }

            if (gemParam.Critical > 0)
            {
                SetReservedValue(idx, "Luck", gemParam.Critical);
                idx++;
            }

            if (gemParam.Avoid > 0)
            {
                SetReservedValue(idx, "Avoid", gemParam.Avoid);
                idx++;
            }

            if (gemParam.Hp > 0)
            {
                SetReservedValue(idx, "HpBonus", gemParam.Hp);
                idx++;
            }

            if (gemParam.Coin > 0)
            {
                SetReservedValue(idx, "Coin", gemParam.Coin);
                idx++;
            }

            if (gemParam.MiningExp > 0)
            {
                SetReservedValue(idx, "MiningExp", gemParam.MiningExp);
                idx++;
            }

            if (gemParam.EnemyExp > 0)
            {
                SetReservedValue(idx, "EnemyExp", gemParam.EnemyExp);
                idx++;
            }

            if (gemParam.Recovery > 0)
            {
                SetReservedValue(idx, "Recovery", gemParam.Recovery);
                idx++;
            }

            if (gemParam.CoinPercent > 0)
            {
                // Percent stats pass a "%" suffix to SetReservedValue.
                SetReservedValue(idx, "CoinPercent", gemParam.CoinPercent, "%");
                idx++;
            }

            if (gemParam.PowerPercent > 0)
            {
                SetReservedValue(idx, "PowerPercent", gemParam.PowerPercent, "%");
                idx++;
            }

            if (gemParam.DefencePercent > 0)
            {
                SetReservedValue(idx, "DefencePercent", gemParam.DefencePercent, "%");
                idx++;
            }

            if (gemParam.MiningPercent > 0)
            {
                SetReservedValue(idx, "MiningPercent", gemParam.MiningPercent, "%");
                idx++;
            }

            if (gemParam.HpPercent > 0)
            {
                SetReservedValue(idx, "HpPercent", gemParam.HpPercent, "%");
                idx++;
            }

            if (gemParam.MiningExpPercent > 0)
            {
                SetReservedValue(idx, "MiningExpPercent", gemParam.MiningExpPercent, "%");
                idx++;
            }

            if (gemParam.EnemyExpPercent > 0)
            {
                SetReservedValue(idx, "EnemyExpPercent", gemParam.EnemyExpPercent, "%");
                idx++;
            }

            // MoveSpeed is a float multiplier, so it is converted to a percent change before
            // display.
            if (gemParam.MoveSpeed > 0f)
            {
                // The multiplier minus 1, times 100, rounded: 1.15 gives 15 and 1.05 gives 5. A
                // value of exactly 1 still passes the check above and shows 0%.
                int moveSpeedPercent = (int)Mathf.Round((gemParam.MoveSpeed - 1f) * 100f);
                // moveSpeedPercent is an int, so the int overload of SetReservedValue is used
                // here.
                SetReservedValue(idx, "MoveSpeed", moveSpeedPercent, "%");
                idx++;
            }
        }

        // Fixed 200 for the spec section, which always shows five rows whatever their content.
        contentsHeight += 200;
        // Header labels and values are written inside LoadDictionaryPage after the spec rows, so
        // both page types share one header layout.
        contentsHeight += LoadDictionaryPage(data);
        if (contentsHeight < 880)
        {
            contentsHeight = 880;
        }

        dictionaryContents.sizeDelta = new Vector2(dictionaryContents.sizeDelta.x, contentsHeight);
    }

    /// <summary>
    /// Writes one spec row: translated label into child 0, the value with an optional suffix into
    /// child 1.
    /// </summary>
    private void SetReservedValue(int idx, string type, int value, string percent = "")
    {
        specSlot.GetChild(idx).GetChild(0).GetComponent<Text>().text = DataManager.Instance.GetTranslation(type);
        specSlot.GetChild(idx).GetChild(1).GetComponent<Text>().text = value + percent;
    }

    /// <summary>
    /// Float variant of the spec row writer; the value is formatted with the "N1" standard format,
    /// one decimal place with group separators, so 2.5f shows as 2.5 and 1234f as 1,234.0 in an
    /// English culture.
    /// </summary>
    private void SetReservedValue(int idx, string type, float value, string percent = "")
    {
        specSlot.GetChild(idx).GetChild(0).GetComponent<Text>().text = DataManager.Instance.GetTranslation(type);
        specSlot.GetChild(idx).GetChild(1).GetComponent<Text>().text = value.ToString("N1") + percent;
    }

    /// <summary>
    /// Builds an item page without the spec section; everything else comes from LoadDictionaryPage.
    /// </summary>
    private void OpenMineralDictionaryPage(ItemData data)
    {
        int contentsHeight = 180;
        if (specBar.gameObject.activeSelf)
        {
            specBar.gameObject.SetActive(false);
        }

        if (specSlot.gameObject.activeSelf)
        {
            specSlot.gameObject.SetActive(false);
        }

        // LoadDictionaryPage returns the height of the sections it showed, which is added to the
        // base of 180.
        contentsHeight += LoadDictionaryPage(data);
        if (contentsHeight < 880)
        {
            contentsHeight = 880;
        }

        dictionaryContents.sizeDelta = new Vector2(dictionaryContents.sizeDelta.x, contentsHeight);
    }

    /// <summary>
    /// Fills the header shared by item pages and shows or hides the craft, melt, field, monster,
    /// goods and materials sections, returning their total height.
    /// </summary>
    private int LoadDictionaryPage(ItemData data)
    {
        // Starts at zero because the caller adds its own base height.
        int contentsHeight = 0;
        // accessCity is mapped to a scene name; a result of "MyHome" is shown as the not-craftable
        // caption, any other result is shown translated.
        string sceneNameFromGate = dataManager.GetSceneNameFromGate(data.accessCity);
        if (sceneNameFromGate.CompareTo("MyHome") == 0)
        {
            sceneNameFromGate = dataManager.GetTranslation("NotCraftable");
        }
        else
        {
            sceneNameFromGate = dataManager.GetTranslation(sceneNameFromGate);
        }

        objectTransNameText.text = dataManager.GetTranslation("DictionaryName");
        objectTrans1Text.text = dataManager.GetTranslation("Price");
        objectTrans2Text.text = dataManager.GetTranslation("CraftPrice");
        objectTrans3Text.text = dataManager.GetTranslation("MeltPrice");
        // Gems label the fourth header row as a location, other items as a craft location, though
        // both show the same scene name.
        if (data.category == ItemCategory.GEM)
        {
            objectTrans4Text.text = dataManager.GetTranslation("DictionaryLocation");
        }
        else
        {
            objectTrans4Text.text = dataManager.GetTranslation("CraftLocation");
        }

        objectImage.sprite = data.image;
        // The item's own alias is used here instead of a fresh translation of its name.
        objectNameText.text = data.itemAlias;
        // Price values are passed through Services.GetCommaString and prefixed with a dollar sign.
        object1Text.text = "$" + Services.GetCommaString(data.price);
        object2Text.text = "$" + Services.GetCommaString(data.craftPrice);
        object3Text.text = "$" + Services.GetCommaString(data.meltingPrice);
        object4Text.text = sceneNameFromGate;
        // The craft section lists the inputs needed to make this item and is shown only when it
        // has any.
        if (data.InMinerals.Count > 0)
        {
            if (!craftBar.gameObject.activeSelf)
            {
                craftBar.gameObject.SetActive(true);
            }

            if (!craftSlot.gameObject.activeSelf)
            {
                craftSlot.gameObject.SetActive(true);
            }

            // Exactly five fixed children are walked; inputs beyond the fifth are not shown, and
            // children past the input count are hidden.
            for (int i = 0; i < 5; i++)
            {
                if (i < data.InMinerals.Count)
                {
                    if (!craftSlot.GetChild(i).gameObject.activeSelf)
                    {
                        craftSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    ItemData itemData = dataManager.GetItemData(data.InMinerals[i].mineralName);
                    // The amount argument carries how many units of the input are required.
                    craftSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(itemData.itemAlias, itemData.image, itemData.name, data.InMinerals[i].amount);
                }
                else if (craftSlot.GetChild(i).gameObject.activeSelf)
                {
                    craftSlot.GetChild(i).gameObject.SetActive(false);
                }
            }

            // Craft and melt sections add a fixed 200 each, since their rows never grow beyond
            // five.
            contentsHeight += 200;
        }
        else
        {
            if (craftBar.gameObject.activeSelf)
            {
                craftBar.gameObject.SetActive(false);
            }

            if (craftSlot.gameObject.activeSelf)
            {
                craftSlot.gameObject.SetActive(false);
            }
        }

        // The melt section lists what the item yields when melted, shown only when there are
        // outputs.
        if (data.OutMinerals.Count > 0)
        {
            if (!meltBar.gameObject.activeSelf)
            {
                meltBar.gameObject.SetActive(true);
            }

            if (!meltSlot.gameObject.activeSelf)
            {
                meltSlot.gameObject.SetActive(true);
            }

            for (int j = 0; j < 5; j++)
            {
                if (j < data.OutMinerals.Count)
                {
                    if (!meltSlot.GetChild(j).gameObject.activeSelf)
                    {
                        meltSlot.GetChild(j).gameObject.SetActive(true);
                    }

                    ItemData itemData = dataManager.GetItemData(data.OutMinerals[j].itemName);
                    // A chance of exactly 100 shows the reward amount; any other chance passes -1,
                    // the same rule the monster reward list uses.
                    if (data.OutMinerals[j].chance == 100)
                    {
                        meltSlot.GetChild(j).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(itemData.itemAlias, itemData.image, itemData.name, data.OutMinerals[j].reward);
                    }
                    else
                    {
                        meltSlot.GetChild(j).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(itemData.itemAlias, itemData.image, itemData.name, -1);
                    }
                }
                else if (meltSlot.GetChild(j).gameObject.activeSelf)
                {
                    meltSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            contentsHeight += 200;
        }
        else
        {
            if (meltBar.gameObject.activeSelf)
            {
                meltBar.gameObject.SetActive(false);
            }

            if (meltSlot.gameObject.activeSelf)
            {
                meltSlot.gameObject.SetActive(false);
            }
        }

        // Collects, without duplicates, every field and mine whose mineral list names this item,
        // field rows first.
        List<string> fieldNames = new List<string>();
        int fieldCount = dataManager.sheetField.sheets[0].list.Count;
        for (int k = 0; k < fieldCount; k++)
        {
            // Matching is on the item's internal name, not its alias.
            string[] minerals = dataManager.sheetField.sheets[0].list[k].Minerals.Split(' ');
            for (int l = 0; l < minerals.Length; l++)
            {
                if (minerals[l].CompareTo(data.name) == 0)
                {
                    string fieldName = dataManager.sheetField.sheets[0].list[k].Name;
                    if (!fieldNames.Contains(fieldName))
                    {
                        fieldNames.Add(fieldName);
                    }
                }
            }
        }

        int mineCount = dataManager.sheetMine.sheets[0].list.Count;
        for (int m = 0; m < mineCount; m++)
        {
            string[] minerals = dataManager.sheetMine.sheets[0].list[m].Minerals.Split(' ');
            for (int n = 0; n < minerals.Length; n++)
            {
                if (minerals[n].CompareTo(data.name) == 0)
                {
                    string fieldName = dataManager.sheetMine.sheets[0].list[m].Name;
                    if (!fieldNames.Contains(fieldName))
                    {
                        fieldNames.Add(fieldName);
                    }
                }
            }
        }

        if (fieldNames.Count > 0)
        {
            if (!fieldBar.gameObject.activeSelf)
            {
                fieldBar.gameObject.SetActive(true);
            }

            if (!fieldSlot.gameObject.activeSelf)
            {
                fieldSlot.gameObject.SetActive(true);
            }

            // On item pages the field section is captioned as gathering places.
            fieldText.text = dataManager.GetTranslation("DictionaryGatherField");
            for (int i = 0; i < fieldNames.Count; i++)
            {
                if (i < fieldSlot.childCount)
                {
                    if (!fieldSlot.GetChild(i).gameObject.activeSelf)
                    {
                        fieldSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(fieldNames[i]);
                    // Empty translations fall back to Services.GetMineFloor in the same way as on
                    // the monster page.
                    if (alias == string.Empty)
                    {
                        alias = Services.GetMineFloor(fieldNames[i]);
                    }

                    fieldSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, fieldImage, fieldNames[i], 0);
                }
                else
                {
                    string alias = dataManager.GetTranslation(fieldNames[i]);
                    if (alias == string.Empty)
                    {
                        alias = Services.GetMineFloor(fieldNames[i]);
                    }

                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, fieldSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, fieldImage, fieldNames[i], 0);
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonFieldClickEventListener);
                }
            }
            for (int j = fieldNames.Count; j < fieldSlot.childCount; j++)
            {
                if (fieldSlot.GetChild(j).gameObject.activeSelf)
                {
                    fieldSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            // Five-per-row height: 6 places give 1×120 + 120 + 10 = 250.
            int slotHeight = fieldNames.Count / 5 * 120 + ((fieldNames.Count % 5 > 0) ? 120 : 0) + fieldNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            fieldSlot.sizeDelta = new Vector2(fieldSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (fieldBar.gameObject.activeSelf)
            {
                fieldBar.gameObject.SetActive(false);
            }

            if (fieldSlot.gameObject.activeSelf)
            {
                fieldSlot.gameObject.SetActive(false);
            }
        }

        // Finds monsters whose reward columns include this item, checking all five columns and
        // adding each monster at most once.
        List<string> monsterNames = new List<string>();
        int enemyCount = dataManager.sheetEnemy.sheets[0].list.Count;
        for (int i = 0; i < enemyCount; i++)
        {
            DataSheetEnemy.Param param = dataManager.sheetEnemy.sheets[0].list[i];
            // IsContainRewardItem skips "UNDEFINED" columns before parsing, so only real rewards
            // are compared.
            if (IsContainRewardItem(param.Reward1, data.name) && !monsterNames.Contains(param.Name))
            {
                monsterNames.Add(param.Name);
            }

            if (IsContainRewardItem(param.Reward2, data.name) && !monsterNames.Contains(param.Name))
            {
                monsterNames.Add(param.Name);
            }

            if (IsContainRewardItem(param.Reward3, data.name) && !monsterNames.Contains(param.Name))
            {
                monsterNames.Add(param.Name);
            }

            if (IsContainRewardItem(param.Reward4, data.name) && !monsterNames.Contains(param.Name))
            {
                monsterNames.Add(param.Name);
            }

            if (IsContainRewardItem(param.Reward5, data.name) && !monsterNames.Contains(param.Name))
            {
                monsterNames.Add(param.Name);
            }
        }

        if (monsterNames.Count > 0)
        {
            if (!monsterBar.gameObject.activeSelf)
            {
                monsterBar.gameObject.SetActive(true);
            }

            if (!monsterSlot.gameObject.activeSelf)
            {
                monsterSlot.gameObject.SetActive(true);
            }

            // On item pages the monster section is captioned as monsters that drop the item.
            monsterText.text = dataManager.GetTranslation("DictionaryDropMonster");
            for (int i = 0; i < monsterNames.Count; i++)
            {
                if (i < monsterSlot.childCount)
                {
                    int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterNames[i]);
                    Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
                    if (!monsterSlot.GetChild(i).gameObject.activeSelf)
                    {
                        monsterSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(monsterNames[i]);
                    monsterSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, enemy.enemyImage, monsterNames[i], 0);
                }
                else
                {
                    int enemyPrefabIdx = dataManager.GetEnemyPrefabIdx(monsterNames[i]);
                    Enemy enemy = dataManager.enemyPrefabs[enemyPrefabIdx];
                    string alias = dataManager.GetTranslation(monsterNames[i]);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, monsterSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, enemy.enemyImage, monsterNames[i], 0);
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMonsterClickEventListener);
                }
            }
            for (int j = monsterNames.Count; j < monsterSlot.childCount; j++)
            {
                if (monsterSlot.GetChild(j).gameObject.activeSelf)
                {
                    monsterSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            int slotHeight = monsterNames.Count / 5 * 120 + ((monsterNames.Count % 5 > 0) ? 120 : 0) + monsterNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            monsterSlot.sizeDelta = new Vector2(monsterSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (monsterBar.gameObject.activeSelf)
            {
                monsterBar.gameObject.SetActive(false);
            }

            if (monsterSlot.gameObject.activeSelf)
            {
                monsterSlot.gameObject.SetActive(false);
            }
        }

        // Goods are items from sortingMinerals that use this item as a craft input, so only
        // MINERAL items can appear, in the current sort order of that list.
        List<string> goodsNames = new List<string>();
        for (int i = 0; i < sortingMinerals.Count; i++)
        {
            for (int j = 0; j < sortingMinerals[i].InMinerals.Count; j++)
            {
                // The Contains check keeps an item once even if it lists this input more than
                // once.
                if (sortingMinerals[i].InMinerals[j].mineralName.CompareTo(data.name) == 0 && !goodsNames.Contains(sortingMinerals[i].name))
                {
                    goodsNames.Add(sortingMinerals[i].name);
                }
            }
        }

        if (goodsNames.Count > 0)
        {
            if (!goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(true);
            }

            if (!goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(true);
            }

            // The goods caption replaces whatever caption the field or monster page left on the
            // shared goods bar.
            goodsText.text = dataManager.GetTranslation("DictionaryGoods");
            for (int i = 0; i < goodsNames.Count; i++)
            {
                if (i < goodsSlot.childCount)
                {
                    if (!goodsSlot.GetChild(i).gameObject.activeSelf)
                    {
                        goodsSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(goodsNames[i]);
                    goodsSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, dataManager.GetItemData(goodsNames[i]).image, goodsNames[i], 0);
                }
                else
                {
                    string alias = dataManager.GetTranslation(goodsNames[i]);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, goodsSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, dataManager.GetItemData(goodsNames[i]).image, goodsNames[i], 0);
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMineralClickEventListener);
                }
            }
            for (int j = goodsNames.Count; j < goodsSlot.childCount; j++)
            {
                if (goodsSlot.GetChild(j).gameObject.activeSelf)
                {
                    goodsSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            int slotHeight = goodsNames.Count / 5 * 120 + ((goodsNames.Count % 5 > 0) ? 120 : 0) + goodsNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            goodsSlot.sizeDelta = new Vector2(goodsSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (goodsBar.gameObject.activeSelf)
            {
                goodsBar.gameObject.SetActive(false);
            }

            if (goodsSlot.gameObject.activeSelf)
            {
                goodsSlot.gameObject.SetActive(false);
            }
        }

        // Materials are items from sortingMinerals whose melt outputs include this item, the
        // reverse of the melt section above.
        List<string> materialNames = new List<string>();
        for (int i = 0; i < sortingMinerals.Count; i++)
        {
            for (int j = 0; j < sortingMinerals[i].OutMinerals.Count; j++)
            {
                // Compared on itemName of each output, the same field the melt section reads.
                if (sortingMinerals[i].OutMinerals[j].itemName.CompareTo(data.name) == 0 && !materialNames.Contains(sortingMinerals[i].name))
                {
                    materialNames.Add(sortingMinerals[i].name);
                }
            }
        }

        if (materialNames.Count > 0)
        {
            if (!materialsBar.gameObject.activeSelf)
            {
                materialsBar.gameObject.SetActive(true);
            }

            if (!materialsSlot.gameObject.activeSelf)
            {
                materialsSlot.gameObject.SetActive(true);
            }

            // Materials buttons use the item handler, so clicking one rebuilds the page for that
            // source item.
            materialsText.text = dataManager.GetTranslation("DictionaryMaterials");
            for (int i = 0; i < materialNames.Count; i++)
            {
                if (i < materialsSlot.childCount)
                {
                    if (!materialsSlot.GetChild(i).gameObject.activeSelf)
                    {
                        materialsSlot.GetChild(i).gameObject.SetActive(true);
                    }

                    string alias = dataManager.GetTranslation(materialNames[i]);
                    materialsSlot.GetChild(i).GetComponent<DictionaryButton>().SetDictionaryButtonAttr(alias, dataManager.GetItemData(materialNames[i]).image, materialNames[i], 0);
                }
                else
                {
                    string alias = dataManager.GetTranslation(materialNames[i]);
                    DictionaryButton dictionaryButton = Instantiate(buttonPrefab, materialsSlot);
                    dictionaryButton.SetDictionaryButtonAttr(alias, dataManager.GetItemData(materialNames[i]).image, materialNames[i], 0);
                    dictionaryButton.GetComponent<Button>().onClick.AddListener(OnDictionaryButtonMineralClickEventListener);
                }
            }
            for (int j = materialNames.Count; j < materialsSlot.childCount; j++)
            {
                if (materialsSlot.GetChild(j).gameObject.activeSelf)
                {
                    materialsSlot.GetChild(j).gameObject.SetActive(false);
                }
            }

            // Same five-per-row formula as the other link grids: 10 items give 2×120 + 0 + 2×10 =
            // 260.
            int slotHeight = materialNames.Count / 5 * 120 + ((materialNames.Count % 5 > 0) ? 120 : 0) + materialNames.Count / 5 * 10;
            if (slotHeight < 120)
            {
                slotHeight = 120;
            }

            materialsSlot.sizeDelta = new Vector2(materialsSlot.sizeDelta.x, slotHeight);
            contentsHeight += slotHeight + 80;
        }
        else
        {
            if (materialsBar.gameObject.activeSelf)
            {
                materialsBar.gameObject.SetActive(false);
            }

            if (materialsSlot.gameObject.activeSelf)
            {
                materialsSlot.gameObject.SetActive(false);
            }
        }

        // Only the sections shown in this method are counted; the caller adds the header base and,
        // for equipment, the spec height.
        return contentsHeight;
    }

    /// <summary>
    /// Tells whether a reward column names the given item; used by the drop-monster search in
    /// LoadDictionaryPage.
    /// </summary>
    private bool IsContainRewardItem(string monsterReward, string item)
    {
        // "UNDEFINED" marks an empty column and returns false before Services.GetRewardItem is
        // called on it.
        if (monsterReward.CompareTo("UNDEFINED") == 0)
        {
            return false;
        }

        // Only the item name of the parsed reward is compared; its amount and chance do not matter
        // here.
        if (Services.GetRewardItem(monsterReward).itemName.CompareTo(item) == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Grid-slot handler for field entries: builds the field page from the slot's stored name, then
    /// switches from the grid to the detail layer.
    /// </summary>
    private void OnFieldClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            // Grid slots store their key in DictionarySlot.slotName, while detail link buttons
            // store it in DictionaryButton.slotName.
            string slotName = selectedObject.GetComponent<DictionarySlot>().slotName;
            // The page is built before the layer switch, so the detail layer never shows with
            // stale content.
            OpenFieldDictionaryPage(slotName);
            dictionaryLayout.blocksRaycasts = true;
            dictionaryLayout.alpha = 1f;
            slotLayout.blocksRaycasts = false;
            slotLayout.alpha = 0f;
        }
    }

    /// <summary>
    /// Grid-slot handler for monsters; the stored name is the sheet name set in ViewAllMonsters.
    /// </summary>
    private void OnMonsterClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionarySlot>().slotName;
            OpenMonsterDictionaryPage(slotName);
            dictionaryLayout.blocksRaycasts = true;
            dictionaryLayout.alpha = 1f;
            slotLayout.blocksRaycasts = false;
            slotLayout.alpha = 0f;
        }
    }

    /// <summary>
    /// Grid-slot handler for minerals and bullets; looks the item up by its stored name and opens
    /// the page without the spec section.
    /// </summary>
    private void OnMineralClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionarySlot>().slotName;
            ItemData itemData = dataManager.GetItemData(slotName);
            OpenMineralDictionaryPage(itemData);
            dictionaryLayout.blocksRaycasts = true;
            dictionaryLayout.alpha = 1f;
            slotLayout.blocksRaycasts = false;
            slotLayout.alpha = 0f;
        }
    }

    /// <summary>
    /// Grid-slot handler for tools, weapons, helmets, armor and gems; opens the page with the spec
    /// section, filled according to the item's category.
    /// </summary>
    private void OnEquipmentClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
        GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
        if (selectedObject)
        {
            string slotName = selectedObject.GetComponent<DictionarySlot>().slotName;
            ItemData itemData = dataManager.GetItemData(slotName);
            OpenEquipmentDictionaryPage(itemData);
            dictionaryLayout.blocksRaycasts = true;
            dictionaryLayout.alpha = 1f;
            slotLayout.blocksRaycasts = false;
            slotLayout.alpha = 0f;
        }
    }
}
