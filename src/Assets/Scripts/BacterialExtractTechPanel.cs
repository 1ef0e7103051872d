/*
 * Shows a crafting panel for BacterialExtractTech. A fixed recipe of nine materials is listed in
 * slots with the required amounts, and crafting is enabled only when the player holds enough of
 * every one. RefreshList rebuilds the slots and the ready state each time the panel opens. The
 * craft button opens a confirmation panel, and accepting it consumes the materials, grants one
 * BacterialExtractTech and saves. The ad banner is hidden while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BacterialExtractTechPanel : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject slotMineralPrefab;
    public RectTransform scrollViewTransform;
    public Button craftButton;
    public Image craftImage;
    public Color enableColor;
    public Color disableColor;

    public GameObject craftPanel;

    private bool isReadyToCraft = false;

    private List<string> list = new List<string>();

    // Start is called before the first frame update
    void Start()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        craftPanel.SetActive(false);

        list.Clear();
        // Each entry is an item name and its required amount, parsed by Services.GetInMineral in
        // RefreshList and CraftTech.
        list.Add("InviolablePledge 1");
        list.Add("BacterialBasic 1");
        list.Add("BacterialFood 1");
        list.Add("BacterialBody 1");
        list.Add("BacterialLife 1");
        list.Add("MarsSoil 500");
        list.Add("MarsSeed 500");
        list.Add("Water 1000");
        list.Add("Oxygen 1000");

        RefreshList();
    }

    public void ShowBacterialExtractTechCraft()
    {
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
        // Refreshed on every open so the counts reflect items gained since Start.
        RefreshList();
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
    }

    public void OnExitButtonClick()
    {
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.ShowBannerView();
        }
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
    }

    private void RefreshList()
    {
        // Existing slot children are reused by list index, and new ones are made only when there
        // are fewer children than entries. An entry counts as ready when the held amount reaches
        // the requirement; with Water 1000 required and 999 held, it does not.
        int readyCount = 0;
        for (var index = 0; index < list.Count; index++)
        {
            InMineral mineral = Services.GetInMineral(list[index]);
            if (mineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(mineral.mineralName);
                if (itemData != null)
                {
                    if (mineral.amount <= itemData.amount)
                        readyCount++;

                    if (index < scrollViewTransform.childCount)
                    {
                        GameObject slot = scrollViewTransform.GetChild(index).gameObject;
                        slot.GetComponent<SlotAssemble>().SetAttribute(itemData, mineral.amount);
                    }
                    else
                    {
                        GameObject newSlot = Instantiate(slotMineralPrefab, scrollViewTransform);
                        newSlot.GetComponent<SlotAssemble>().SetAttribute(itemData, mineral.amount);
                    }
                }
            }
        }

        // Entries whose mineral or item data is missing are never counted, so any such entry keeps
        // crafting disabled.
        isReadyToCraft = readyCount >= list.Count;

        if (isReadyToCraft)
        {
            craftButton.interactable = true;
            craftImage.color = enableColor;
        }
        else
        {
            craftButton.interactable = false;
            craftImage.color = disableColor;
        }
    }

    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 3;

        // rows is childCount halved, each 600 wide with 20 between, and the width never drops
        // below 1920: 9 children give 4 and 2460, while 5 give 2 and 1220, raised to 1920.
        int rows = childCount / 2;

        int width = rows * 600 + (rows - 1) * 20;
        if (width < 1920)
        {
            width = 1920;
        }

        scrollViewTransform.sizeDelta = new Vector2(width, scrollViewTransform.sizeDelta.y);
    }

    public void OnCraftSpaceShipButtonClick()
    {
        craftPanel.SetActive(true);
    }

    public void OnAcceptCraftSpaceshipButtonClick()
    {
        craftPanel.SetActive(false);
        // Uses the ready state from the most recent RefreshList.
        if (isReadyToCraft)
        {
            CraftTech();
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughMaterials");
        }
    }

    private void CraftTech()
    {
        // Closes the panel and restores the banner before spending the materials.
        OnExitButtonClick();

        for (var index = 0; index < list.Count; index++)
        {
            InMineral mineral = Services.GetInMineral(list[index]);
            if (mineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(mineral.mineralName);
                if (itemData != null)
                {
                    GameManager.Instance.UseItem(itemData, mineral.amount);
                }
            }
        }

        GameManager.Instance.GainItem(DataManager.Instance.GetItemData("BacterialExtractTech"), 1);

        // Item data and PlayerPrefs are saved straight away so the craft persists.
        DataManager.Instance.SaveItemData();
        PlayerPrefs.Save();

    }

    public void OnCancelCraftSpaceshipButtonClick()
    {
        craftPanel.SetActive(false);
    }

    private void Update()
    {
        // Escape closes the confirmation first, and closes the whole panel only when no
        // confirmation is open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (craftPanel.activeSelf)
            {
                craftPanel.SetActive(false);
            }
            else if (canvasGroup.alpha == 1f)
            {
                OnExitButtonClick();
            }
        }
    }
}
