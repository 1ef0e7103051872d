/*
 * Runs the spaceship crafting screen, which lives in its own scene. On start it either shows the
 * launch panel for an already-built ship or lists nine material requirements, fills one
 * SlotAssemble row per found requirement and enables the craft button only when every requirement
 * is met. Crafting also needs 990000000 coins, consumes the materials and coins, saves, and
 * records the ship in PlayerPrefs. Exiting restores the ad banner, unpauses and unloads the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpaceCraftPanel : MonoBehaviour
{
    public GameObject slotMineralPrefab;
    public RectTransform scrollViewTransform;
    public Button craftButton;
    public Image craftImage;
    public Color enableColor;
    public Color disableColor;

    public GameObject craftSpaceshipPanel;
    public GameObject launchPanel;

    /// <summary>
    /// Set only by RefreshList, and only to true.
    /// </summary>
    private bool isReadyToCraft = false;
    /// <summary>
    /// Requirement strings of a name and an amount; Services.GetInMineral turns each into the
    /// mineral name and amount used below.
    /// </summary>
    private List<string> list = new List<string>();

    private void Start()
    {
        GameManager.isSceneOpen = true;

        // A saved value of 1 means the ship was already crafted, so the requirement list is
        // skipped.
        if (PlayerPrefs.GetInt("SpaceShip", 0) == 1)
        {
            launchPanel.SetActive(true);
        }
        else
        {
            launchPanel.SetActive(false);
            craftSpaceshipPanel.SetActive(false);

            list.Clear();
            list.Add("SpaceCraft 1");
            list.Add("SpaceCraftRocket 2");
            list.Add("SpaceCraftOilTank 1");
            list.Add("Oxygen 1000");
            list.Add("Meat 2000");
            list.Add("AutoPilot 1");
            list.Add("AlienBaseMap 1");
            list.Add("AlienMineral 500");
            list.Add("OxygenMask 300");

            // Must run before the check below, because RefreshList is what sets isReadyToCraft.
            ShowSpaceCraft();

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

    public void ShowSpaceCraft()
    {
        // The banner is hidden while the panel is open and shown again in OnExitButtonClick, both
        // only when ads are on.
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
        // Unloads this panel's own scene; the isSceneOpen flag set in Start is cleared along with
        // it.
        SceneManager.UnloadSceneAsync("UISpaceCraftPanel");
        GameManager.isSceneOpen = false;
    }

    private void RefreshList()
    {
        int checkCount = 0;

        // Rows are reused by index: existing children of the scroll view are refilled, and new
        // ones are instantiated once the index passes the child count.
        for (int i = 0; i < list.Count; ++i)
        {
            InMineral mineral = Services.GetInMineral(list[i]);

            if (mineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(mineral.mineralName);

                if (itemData != null)
                {
                    // A requirement counts as met when the stored amount is at least the required
                    // one: 500 needed and 500 held passes.
                    if (mineral.amount <= itemData.amount)
                    {
                        checkCount++;
                    }

                    if (i < scrollViewTransform.childCount)
                    {
                        var tempSlot = scrollViewTransform.GetChild(i).gameObject;
                        tempSlot.GetComponent<SlotAssemble>().SetAttribute(itemData, mineral.amount);
                    }
                    else
                    {
                        var tempSlot = Instantiate(slotMineralPrefab, scrollViewTransform);
                        tempSlot.GetComponent<SlotAssemble>().SetAttribute(itemData, mineral.amount);
                    }
                }
            }
        }

        // All nine must pass; an entry whose mineral or item data is missing is never counted, so
        // it keeps the button disabled.
        if (checkCount >= list.Count)
        {
            isReadyToCraft = true;
        }
    }

    private void ResizingScrollViewer(int childCount)
    {
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
        scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 3;

        // Width is rows times 600 plus 20 between rows, with rows as half the child count: 9
        // children give 4 rows and 4*600+3*20 = 2460, while 6 children give 1840, which is raised
        // to the 1920 minimum.
        var numOfEvenChild = childCount;
        var realNumOfRow = numOfEvenChild / 2;
        var finalSize = realNumOfRow * 600 + (realNumOfRow - 1) * 20;

        if (finalSize < 1920)
        {
            finalSize = 1920;
        }

        scrollViewTransform.sizeDelta = new Vector2(finalSize, scrollViewTransform.sizeDelta.y);
    }

    public void OnCraftSpaceShipButtonClick()
    {
        craftSpaceshipPanel.SetActive(true);
    }

    public void OnAcceptCraftSpaceshipButtonClick()
    {
        craftSpaceshipPanel.SetActive(false);

        if (isReadyToCraft)
        {
            // Coins are checked only after materials, so a player lacking both sees the materials
            // message.
            if (DataManager.Instance.playerData.coin >= 990000000)
            {
                CraftSpaceShip();
                PlayerPrefs.SetInt("SpaceShip", 1);
                launchPanel.SetActive(true);
            }
            else
            {
                GameManager.Instance.ShowTranslationMessage("NotEnoughCoin");
            }
        }
        else
        {
            GameManager.Instance.ShowTranslationMessage("NotEnoughMaterials");
        }
    }

    private void CraftSpaceShip()
    {
        for (int i = 0; i < list.Count; ++i)
        {
            InMineral mineral = Services.GetInMineral(list[i]);

            if (mineral != null)
            {
                ItemData itemData = DataManager.Instance.GetItemData(mineral.mineralName);

                if (itemData != null)
                {
                    GameManager.Instance.UseItem(itemData, mineral.amount);
                }
            }
        }

        GameManager.Instance.UseCoin(990000000);
        DataManager.Instance.SaveItemData();
        PlayerPrefs.Save();
    }

    public void OnCancelCraftSpaceshipButtonClick()
    {
        craftSpaceshipPanel.SetActive(false);
    }

    public void OnCancelLaunchButtonClick()
    {
        OnExitButtonClick();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnExitButtonClick();
        }
    }
}
