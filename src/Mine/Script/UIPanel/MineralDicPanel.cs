/*
 * Builds a scrolling grid of mineral icons and a detail view for the mineral picked in it.
 * LoadMineralDictionary makes one icon per MINERAL item, sorted by name, with a MineralDic naming
 * its item; the All/Own buttons show or hide icons and resize the grid. A click stores the item in
 * itemData and runs three refreshers in turn: prices, where the mineral comes from, and crafting
 * inputs and outputs. The locations list and stringBuilder are shared scratch buffers, so each
 * user resets them before use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MineralDicPanel : MonoBehaviour
{
    public RectTransform scrollViewTransform;
    public GameObject detailViewPanel;
    public GameObject mineralImagePrefab;
    public Image mineralImg;
    public Text mineralText;
    public Text priceText;
    public Text craftPriceText;
    public Text meltPriceText;
    public Text craftableLocationText;

    public GameObject craftable;
    public GameObject meltable;
    public Image allButton;
    public Image ownButton;
    
    public Transform inputMinerals;
    public Transform outputMinerals;

    public Text mineralLocationText;
    public Text monsterDropText;

    

    /// <summary>
    /// Translucent green marks the active filter button; defaultColor keeps the button's inspector
    /// colour for the other one.
    /// </summary>
    private Color greenColor = new Color(0, 1, 0, 0.3f);
    private Color defaultColor;

    private ItemData itemData;
    private List<string> locations = new List<string>();
    private StringBuilder stringBuilder = new StringBuilder();

    ItemDataNameComparaer comparaer = new ItemDataNameComparaer();

    void Start()
    {
        detailViewPanel.SetActive(false);
        // The colour is read before tinting, so the All button's original colour can be restored
        // later.
        defaultColor = allButton.color;
        allButton.color = greenColor;
        ownButton.color = defaultColor;

        LoadMineralDictionary();
    }

    public void OnCloseButtonClick()
    {
        detailViewPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    public void OnDetailViewCloseButtonClick()
    {
        detailViewPanel.SetActive(false);
    }

    public void OnViewAllMineralButtonClick()
    {
        allButton.color = greenColor;
        ownButton.color = defaultColor;

        for(int i = 0; i < scrollViewTransform.childCount; ++i)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(true);
        }
     

        // Seven icons per row at 220 units each, with at least 660. For 30 icons, 30/7 = 4 plus 1
        // gives 5 rows and 1100. For 14, it gives 3 rows, because an exact multiple still adds a
        // row.
        int line = (scrollViewTransform.childCount / 7) + 1;
        if (line > 0)
        {
            int height = line * 220;
            if (height < 660)
            {
                height = 660;
            }

            

            scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
        }
    }

    public void OnViewOwnMineralButtonClick()
    {
        allButton.color = defaultColor;
        ownButton.color = greenColor;

        int count = 0;
        for (int i = 0; i < scrollViewTransform.childCount; ++i)
        {
            // Each icon finds its item through the name set on its MineralDic when it was created,
            // and only items with amount above zero stay visible.
            ItemData tempItemData = DataManager.Instance.GetItemData(scrollViewTransform.GetChild(i).GetComponent<MineralDic>().mineralName);

            if(tempItemData.amount > 0)
            {
                count++;
                scrollViewTransform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                scrollViewTransform.GetChild(i).gameObject.SetActive(false);
            }
        }


        // Sizes the grid by visible icons, not all children, using the same 7-per-row, 660-minimum
        // rule.
        int line = (count / 7) + 1;
        if (line > 0)
        {
            int height = line * 220;
            if (height < 660)
            {
                height = 660;
            }

            scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
        }
    }

    void LoadMineralDictionary()
    {
        List<ItemData> itemList = new List<ItemData>();

        int size = DataManager.Instance.items.Length;
        for (int i = 0 ; i < size; ++i)
        {
            if(DataManager.Instance.items[i].category == ItemCategory.MINERAL)
            {
                itemList.Add(DataManager.Instance.items[i]);
            }
        }

        // Sorting before instantiation sets the grid order, because icons are added as children in
        // list order.
        itemList.Sort(comparaer);

        for (int i = 0; i < itemList.Count; ++i)
        {
            // Parenting to scrollViewTransform is what makes each icon count in childCount, which
            // the filters and height rules use.
            GameObject image = Instantiate(mineralImagePrefab, scrollViewTransform);
            image.GetComponent<Image>().sprite = itemList[i].image;
            image.GetComponent<MineralDic>().mineralName = itemList[i].name;
            image.GetComponent<MineralDic>().SetMineralAlias(itemList[i].itemAlias);
            // Every icon shares this one listener, which finds the clicked mineral through the
            // EventSystem selection.
            image.GetComponent<Button>().onClick.AddListener(OnMineralClickEventListener);
        }

        // Needs at least one mineral item; the first in sorted order is selected before any click.
        itemData = DataManager.Instance.GetItemData(itemList[0].name);

        int line = (scrollViewTransform.childCount / 7) + 1;
        if (line > 0)
        {
            int height = line * 220;
            if (height < 660)
            {
                height = 660;
            }

            scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
        }
    }


    public void OnMineralClickEventListener()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);

        // Inside a Button onClick this is the clicked icon, so its MineralDic gives the mineral's
        // name.
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected)
        {
            itemData = DataManager.Instance.GetItemData(selected.GetComponent<MineralDic>().mineralName);
            detailViewPanel.SetActive(true);

            // All three refreshers read itemData, so it must be set first.
            RefreshSpecViewer();
            RefreshLocationViewer();
            RefreshMineralViewer();
        }
    }



    void RefreshSpecViewer()
    {
        mineralImg.sprite = itemData.image;
        mineralText.text = itemData.itemAlias;

        // Setting Length to 0 clears the shared builder without allocating a new one.
        stringBuilder.Length = 0;
        stringBuilder.Append('$');
        stringBuilder.Append(Services.GetCommaString(itemData.price));
        priceText.text = stringBuilder.ToString();
        // A price of zero or less shows "-" instead of an amount.
        craftPriceText.text = itemData.craftPrice > 0 ? '$' + Services.GetCommaString(itemData.craftPrice) : "-";
        meltPriceText.text = itemData.meltingPrice > 0 ? '$' + Services.GetCommaString(itemData.meltingPrice) : "-";
    }

    void RefreshLocationViewer()
    {
        locations.Clear();

        mineralLocationText.text = string.Empty;
        monsterDropText.text = string.Empty;

        string mineral = itemData.name;
        // Pass one checks each enemy's five reward slots against the item name and lists the
        // translated enemy name once, even if several slots match.
        int size = DataManager.Instance.sheetEnemy.sheets[0].list.Count;
        for (int i = 0; i < size; ++i)
        {
            DataSheetEnemy.Param param = DataManager.Instance.sheetEnemy.sheets[0].list[i];
            string enemyName = DataManager.Instance.GetTranslation(param.Name);

            if (IsContainRewardItem(param.Reward1, mineral) == true)
            {
                if (!locations.Contains(enemyName))
                {
                    locations.Add(enemyName);
                }
            }

            if (IsContainRewardItem(param.Reward2, mineral) == true)
            {
                if (!locations.Contains(enemyName))
                {
                    locations.Add(enemyName);
                }
            }

            if (IsContainRewardItem(param.Reward3, mineral) == true)
            {
                if (!locations.Contains(enemyName))
                {
                    locations.Add(enemyName);
                }
            }

            if (IsContainRewardItem(param.Reward4, mineral) == true)
            {
                if (!locations.Contains(enemyName))
                {
                    locations.Add(enemyName);
                }
            }

            if (IsContainRewardItem(param.Reward5, mineral) == true)
            {
                if (!locations.Contains(enemyName))
                {
                    locations.Add(enemyName);
                }
            }
        }

        if(locations.Count > 0)
        {
            stringBuilder.Length = 0;

            for(int i = 0; i < locations.Count; ++i)
            {
                stringBuilder.Append(locations[i]);
              
                // Joins names with ", " and ends with a newline, so ["A","B"] becomes "A, B\n".
                if(i != (locations.Count - 1))
                    stringBuilder.Append(", ");
            }
            stringBuilder.Append('\n');

            monsterDropText.text = stringBuilder.ToString();
            // Clearing the list keeps enemy names out of the mineral location list that the next
            // passes build.
            locations.Clear();
        }

        

        int fieldMineSize = DataManager.Instance.sheetField.sheets[0].list.Count;

        for (int i = 0; i < fieldMineSize; ++i)
        {
            // Field rows list minerals as space-separated names. A match must equal the item name
            // exactly, and a partial word does not match.
            string[] mineralNames = DataManager.Instance.sheetField.sheets[0].list[i].Minerals.Split(' ');

            for (int j = 0; j < mineralNames.Length; ++j)
            {
                if (mineralNames[j].CompareTo(itemData.name) == 0)
                {
                    string locationName = DataManager.Instance.GetTranslation(DataManager.Instance.sheetField.sheets[0].list[i].Name);
                    if (!locations.Contains(locationName))
                    {
                        locations.Add(locationName);
                    }
                }
            }
        }

        // Each listed mine adds a floor entry for every floor whose mineral list holds this item.
        GetMineralLocationInMine(Gate.CENTRAL_ASIA_MINE);
        GetMineralLocationInMine(Gate.EMPEROR_TOMB);
        GetMineralLocationInMine(Gate.TAJ_MAHAL);
        GetMineralLocationInMine(Gate.EIFFEL_TOWER);
        GetMineralLocationInMine(Gate.OIL_FIELD);
        GetMineralLocationInMine(Gate.PYRAMID);
        GetMineralLocationInMine(Gate.STEEL_MINE);
        GetMineralLocationInMine(Gate.CAR_FACTORY);
        GetMineralLocationInMine(Gate.EAST_JUNGLE);
        GetMineralLocationInMine(Gate.YACUJA_BUILDING);
        GetMineralLocationInMine(Gate.SMART_COMPANY);
        GetMineralLocationInMine(Gate.VOLCANO_MT);
        GetMineralLocationInMine(Gate.INCAN);
        GetMineralLocationInMine(Gate.MAYA);
        GetMineralLocationInMine(Gate.ULURU);
        GetMineralLocationInMine(Gate.ALIEN_SHIP);
        GetMineralLocationInMine(Gate.BANANA_FARM);

        // When nothing was found, the text keeps the empty value set at the top.
        if (locations.Count > 0)
        {
            stringBuilder.Length = 0;

            for (int i = 0; i < locations.Count; ++i)
            {
                stringBuilder.Append(locations[i]);

                if (i != (locations.Count - 1))
                    stringBuilder.Append(", ");
            }
            stringBuilder.Append('\n');

            mineralLocationText.text = stringBuilder.ToString();
        }
    }

    bool IsContainRewardItem(string monsterReward, string item)
    {
        // "UNDEFINED" marks an unused reward slot and is rejected before it is passed to
        // Services.GetRewardItem.
        if (monsterReward.CompareTo("UNDEFINED") == 0)
            return false;

        RewardItem rewardItem = Services.GetRewardItem(monsterReward);
        if (rewardItem.itemName.CompareTo(item) == 0)
        {
            return true;
        }

        return false;
    }

    void GetMineralLocationInMine(Gate mine)
    {
        string floorString = DataManager.Instance.GetTranslation("Floor");
        int floors = DataManager.Instance.GetMaxFloors(mine);
        string name = DataManager.Instance.GetTranslation(DataManager.Instance.GetSceneNameFromGate(mine));
        
        // Floors are indexed from 0 here but shown from 1. A match at f = 2 gives "<translated
        // mine name> 3<translated Floor>".
        for (int f = 0; f < floors; ++f)
        {
            DataSheetMine.Param mineParam = DataManager.Instance.GetMineData(mine, f);
            string[] mineralNames = mineParam.Minerals.Split(' ');
            
            for (int i = 0; i < mineralNames.Length; ++i)
            {
                if (mineralNames[i].CompareTo(itemData.name) == 0)
                {
                    // This overwrites the shared builder, which is safe because
                    // RefreshLocationViewer only rebuilds its joined text after every mine pass is
                    // done.
                    stringBuilder.Length = 0;
                    stringBuilder.Append(name);
                    stringBuilder.Append(' ');
                    stringBuilder.Append((f + 1).ToString());
                    stringBuilder.Append(floorString);
                    string locationName = stringBuilder.ToString();

                    // Duplicates are skipped, so a name listed twice on one floor gives one entry.
                    if (!locations.Contains(locationName))
                    {
                        locations.Add(locationName);
                    }
                }
            }
        }
    }


    void RefreshMineralViewer()
    {
       

        // The detail view has five fixed input slots and five output slots. Child 0 of each is its
        // icon and child 1 its amount text, and any entries past five are not shown.
        if (itemData.InMinerals.Count > 0)
        {
            // The crafting place is the translated scene name of the item's accessCity gate.
            craftableLocationText.text = DataManager.Instance.GetTranslation(DataManager.Instance.GetSceneNameFromGate(itemData.accessCity));

            for (int i = 0; i < 5; ++i)
            {
                // With two inputs, slots 0 and 1 are filled and made clickable, while slots 2 to 4
                // are disabled and cleared.
                Image inputImage = inputMinerals.GetChild(i).GetChild(0).GetComponent<Image>();
                Text inputAmountText = inputMinerals.GetChild(i).GetChild(1).GetComponent<Text>();

                if (itemData.InMinerals.Count > i)
                {
                    inputMinerals.GetChild(i).GetComponent<Button>().interactable = true;
                    // Each filled slot's MineralDic gets the ingredient's name, so the slot can
                    // identify that mineral.
                    inputMinerals.GetChild(i).GetComponent<MineralDic>().mineralName = itemData.InMinerals[i].mineralName;
                    inputImage.gameObject.SetActive(true);
                    inputImage.sprite = DataManager.Instance.GetItemData(itemData.InMinerals[i].mineralName).image;
                    inputAmountText.text = itemData.InMinerals[i].amount.ToString();

                   
                }
                else
                {
                    inputMinerals.GetChild(i).GetComponent<Button>().interactable = false;
                    inputMinerals.GetChild(i).GetComponent<MineralDic>().mineralName = string.Empty;
                    inputImage.gameObject.SetActive(false);
                    inputAmountText.text = string.Empty;
                }
            }
        }
        else
        {
            craftableLocationText.text = "-";

            for (int i = 0; i < 5; ++i)
            {
                inputMinerals.GetChild(i).GetComponent<Button>().interactable = false;
                inputMinerals.GetChild(i).GetChild(0).gameObject.SetActive(false);
                inputMinerals.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }
       
        if (itemData.OutMinerals.Count > 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                Image outputImage = outputMinerals.GetChild(i).GetChild(0).GetComponent<Image>();
                Text outputAmountText = outputMinerals.GetChild(i).GetChild(1).GetComponent<Text>();

                if (itemData.OutMinerals.Count > i)
                {
                    outputMinerals.GetChild(i).GetComponent<Button>().interactable = true;
                    outputMinerals.GetChild(i).GetComponent<MineralDic>().mineralName = itemData.OutMinerals[i].itemName;
                    outputImage.gameObject.SetActive(true);

                    outputImage.sprite = DataManager.Instance.GetItemData(itemData.OutMinerals[i].itemName).image;
                    
                    
                  
                    // Only a guaranteed result, chance 100, shows its reward amount; any other
                    // chance shows "?".
                    if (itemData.OutMinerals[i].chance != 100)
                    {
                        outputAmountText.text = "?";
                    }
                    else
                    {
                        outputAmountText.text = itemData.OutMinerals[i].reward.ToString();
                    }
                }
                else
                {
                    outputMinerals.GetChild(i).GetComponent<Button>().interactable = false;
                    outputMinerals.GetChild(i).GetComponent<MineralDic>().mineralName = string.Empty;
                    outputImage.gameObject.SetActive(false);
                    outputAmountText.text = string.Empty;
                }
            }
        }
        else
        {
            for (int i = 0; i < 5; ++i)
            {
                outputMinerals.GetChild(i).GetComponent<Button>().interactable = false;
                outputMinerals.GetChild(i).GetChild(0).gameObject.SetActive(false);
                outputMinerals.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
            }
        }
    }
}
