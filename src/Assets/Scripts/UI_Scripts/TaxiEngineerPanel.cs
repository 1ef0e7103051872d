/*
 * Crafting screen, loaded as its own UITaxiEngineer scene, that builds a one-time taxi from a
 * fixed material list. Start checks a PlayerPrefs completion flag: if it is set, only the launch
 * panel is shown; otherwise it fills the recipe, pauses the game and draws one slot per material,
 * marking the recipe ready only when every owned amount meets its requirement. Accepting the craft
 * consumes all materials, saves items, sets the completion flag and enables the HUD taxi. Exiting
 * resumes the game, restores the banner when ads are on and unloads the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TaxiEngineerPanel : MonoBehaviour 
{
    public GameObject slotMineralPrefab;
    public RectTransform scrollViewTransform;

    public Button craftButton;
    public Image craftImage;
    public Color enableColor;
    public Color disableColor;

    public GameObject craftPanel;
    public GameObject launchPanel;

    /// <summary>
    /// Starts false and is set true only by RefreshList once every material is met.
    /// </summary>
    private bool isReadyToCraft;

    /// <summary>
    /// Recipe entries as name-and-amount strings, parsed by Services.GetInMineral.
    /// </summary>
    private List<string> list = new List<string>();
	
    private void Start()
    {
        // Marks a scene as open for GameManager; cleared again in OnExitButtonClick.
        GameManager.isSceneOpen = true;
        if (PlayerPrefs.GetInt("TaxiCompleted", 0) == 1)
        {
            launchPanel.SetActive(true);
        }
        else
        {
            launchPanel.SetActive(false);
            craftPanel.SetActive(false);
            list.Clear();
            list.Add("Tire 100");
            list.Add("Leather 300");
            list.Add("Screw 300");
            list.Add("Steel 500");
            list.Add("Thread 300");
            list.Add("Wire 200");
            list.Add("Glass 100");
            list.Add("Rubber 500");

            list.Add("DriverLicense 1");
            ShowTaxiCraft();

            // Read after ShowTaxiCraft because RefreshList is what decides readiness.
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
    }

    public void ShowTaxiCraft()
    {
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
        GameManager.isPaused = true;

        RefreshList();
    }

    public void OnExitButtonClick()
    {
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.ShowBannerView();
        }
        GameManager.isPaused = false;
        SceneManager.UnloadSceneAsync("UITaxiEngineer");
        GameManager.isSceneOpen = false;
    }

    private void RefreshList()
    {
        // Counts entries whose owned amount covers the requirement; an entry that fails to parse
        // or has no item data is neither counted nor drawn, so readiness then stays false.
        int readyCount = 0;

        for (int i = 0; i < list.Count; i++)
        {
            InMineral requiredMineral = Services.GetInMineral(list[i]);
            if (requiredMineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(requiredMineral.mineralName);
                if (itemData != null)
                {
                    if (requiredMineral.amount <= itemData.amount)
                    {
                        readyCount++;
                    }

                    // Reuses an existing child slot at the same index and only instantiates a new
                    // one when there are not enough children.
                    if (i < scrollViewTransform.childCount)
                    {
                        GameObject childRef = scrollViewTransform.GetChild(i).gameObject;
                        childRef.GetComponent<SlotAssemble>().SetAttribute(itemData, requiredMineral.amount);
                    }
                    else
                    {
                        GameObject slotClone = Instantiate(slotMineralPrefab, scrollViewTransform);
                        slotClone.GetComponent<SlotAssemble>().SetAttribute(itemData, requiredMineral.amount);
                    }
                }
            }
        }

        // Ready requires every entry, e.g. 8 of 9 materials met leaves it false.
        if (readyCount >= list.Count)
        {
            isReadyToCraft = true;
        }
    }

    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 3;

        int rows = childCount / 2;

        int width = rows * 600 + (rows - 1) * 20;
        if (width < 1920)
        {
            width = 1920;
        }

        scrollViewTransform.sizeDelta = new Vector2(width, scrollViewTransform.sizeDelta.y);
    }

    public void OnCraftTaxiButtonClick()
    {
        craftPanel.SetActive(true);
    }

    public void OnAcceptCraftTaxiButtonClick()
    {
        craftPanel.SetActive(false);

        // Uses the readiness from the last RefreshList; it is not rechecked here.
        if (isReadyToCraft)
        {
            CraftTaxi();
            // The flag is saved after consuming, so a later Start goes straight to the launch
            // panel.
            PlayerPrefs.SetInt("TaxiCompleted", 1);
            HudManager.Instance.TurnOnPersonalTaxi(true);
            PlayerPrefs.Save();
            launchPanel.SetActive(true);
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughMaterials");
        }
    }

    private void CraftTaxi()
    {
        for (int i = 0; i < list.Count; i++)
        {
            InMineral requiredMineral = Services.GetInMineral(list[i]);
            if (requiredMineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(requiredMineral.mineralName);
                if (itemData != null)
                {
                    // Each requirement is consumed through GameManager, then items are saved once
                    // after the loop.
                    GameManager.Instance.UseItem(itemData, requiredMineral.amount);
                }
            }
        }

        DataManager.Instance.SaveItemData();
        PlayerPrefs.Save();
    }

    public void OnCancelCraftTaxiButtonClick()
    {
        craftPanel.SetActive(false);
    }

    public void OnCancelLaunchButtonClick()
    {
        OnExitButtonClick();
    }

    private void Update()
    {
        // Escape leaves the scene the same way as the exit button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnExitButtonClick();
        }
    }
}
