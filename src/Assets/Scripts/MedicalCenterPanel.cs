/*
 * Crafts the cure item from a fixed recipe. Start writes the recipe as name and amount strings and
 * hides the panel, and RefreshList turns each entry into a slot with its required amount while
 * counting the entries whose held amount is enough. Crafting goes through a confirm panel;
 * accepting spends each recipe entry with UseItem, grants one SaveTheEarth item, saves, and opens
 * the completion dialog. Visibility is the CanvasGroup's alpha and raycast blocking, not the
 * GameObject's active state, and Escape closes the confirm panel before the main panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MedicalCenterPanel : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public GameObject slotMineralPrefab;
    public RectTransform scrollViewTransform;
    public Button craftButton;
    public Image craftImage;
    public Color enableColor;
    public Color disableColor;

    public GameObject craftPanel;

    /// <summary>
    /// Set only by RefreshList, which runs in Start and in ShowMedicalCenter.
    /// </summary>
    private bool isReadyToCraft = false;

    /// <summary>
    /// Each entry is parsed by Services.GetInMineral into a mineral name and a required amount.
    /// </summary>
    private List<string> list = new List<string>();

    void Start()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        craftPanel.SetActive(false);

        // 지구를 구할 치료제 재료
        list.Clear();
        list.Add("PureWaterTech 1");
        list.Add("BacterialExtractTech 1");
        list.Add("Water 1000");
        list.Add("Oxygen 1000");
        list.Add("Computer 300");
        list.Add("Chip 500");

        RefreshList();
    }

    public void ShowMedicalCenter()
    {
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
        GameManager.isUIOpen = true;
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
        GameManager.isUIOpen = false;
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
    }

    private void RefreshList()
    {
        int readyCount = 0;
        for (var index = 0; index < list.Count; index++)
        {
            // Entries that give no InMineral or no item data are skipped and get no slot.
            InMineral mineral = Services.GetInMineral(list[index]);
            if (mineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(mineral.mineralName);
                if (itemData != null)
                {
                    // An entry counts as ready when the held amount is at least the required
                    // amount.
                    if (mineral.amount <= itemData.amount)
                        readyCount++;

                    // Slot children are reused by index, and new slots are instantiated only when
                    // the list is longer than the children present.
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

        // Skipped entries never count, so one unknown entry keeps crafting disabled: with 6
        // entries and 5 met, the button stays off.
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

    public void OnCraftButtonClick()
    {
        craftPanel.SetActive(true);
    }

    public void OnAcceptCraftButtonClick()
    {
        craftPanel.SetActive(false);
        // Uses the readiness from the last refresh; the confirm panel can be reached only through
        // the craft button.
        if (isReadyToCraft)
        {
            CraftSaveTheEarth();
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughMaterials");
        }
    }

    private void CraftSaveTheEarth()
    {
        // Closes the panel first, so the completion dialog opened at the end is not behind it.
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

        GameManager.Instance.GainItem(DataManager.Instance.GetItemData("SaveTheEarth"), 1);

        DataManager.Instance.SaveItemData();
        PlayerPrefs.Save();

        DialogPanel.Instance.ShowDialog(DialogEventType.MISSION_SAVE_THE_EARTH_COMPLETE);
    }

    public void OnCancelCraftButtonClick()
    {
        craftPanel.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes only the innermost layer: the confirm panel if it is open, otherwise
            // the main panel when it is visible.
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
