/*
 * Lists every owned factory in one scroll view, showing each one's mineral, name with location,
 * level, and storage against capacity, and collects all storage at once. It runs either as its own
 * scene, recognised by the scene name, where Start pauses the game and fills the list, or as a
 * panel inside another scene, where ShowFactoryReport must be called. Storage figures come from
 * FactoryPanel.ProduceMineral, which also writes each factory's advanced storage and tick count to
 * PlayerPrefs, so opening the report changes saved state. Back undoes the pause and either unloads
 * the scene or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FactoryManagerPanel : MonoBehaviour
{
    public RectTransform scrollViewTransform;
    public GameObject factorySlotPrefab;
    public Text reportText;
    public Button collectAllButton;

    /// <summary>
    /// Set true by ShowFactoryReport and false by OnBackButtonClick.
    /// </summary>
    public bool isFactoryOpened;

    private const string SCENE_NAME = "UIFactoryManagerPanel";

    void Start()
    {
        // 공장 관리인 건물에서 씬으로 열린 경우
        if (IsScenePanel())
        {
            // These static flags are shared with GameManager; OnBackButtonClick clears them again
            // only on the scene path.
            GameManager.isSceneOpen = true;
            GameManager.isPaused = true;

            ShowFactoryReport();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }

    public void ShowFactoryReport()
    {
        isFactoryOpened = true;

        // The banner is hidden only while ads are on, matching the check that shows it again on
        // Back.
        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }

        LoadFactoryReport();
    }

    private bool IsScenePanel()
    {
        return gameObject.scene.name == SCENE_NAME;
    }

    /// <summary>
    /// 가진 공장마다 슬롯 하나: 광물 그림, 공장 이름(위치), 레벨, 창고
    /// </summary>
    private void LoadFactoryReport()
    {
        // count is both the number of owned factories found so far and the index of the next slot
        // to fill.
        int count = 0;
        int totalStorage = 0;

        int size = DataManager.Instance.sheetFactory.sheets[0].list.Count;
        for (int i = 0; i < size; i++)
        {
            DataSheetFactory.Param factory = DataManager.Instance.sheetFactory.sheets[0].list[i];
            if (!FactoryPanel.IsFactoryOwned(factory))
            {
                continue;
            }

            int storage = FactoryPanel.ProduceMineral(factory);
            int level = PlayerPrefs.GetInt(factory.FactoryName + "Level", 1);
            totalStorage += storage;

            GameObject slot;
            // Existing slots are reused before new ones are made: with 3 children and 5 owned
            // factories, slots 0 to 2 are reused and 2 are instantiated.
            if (count < scrollViewTransform.childCount)
            {
                slot = scrollViewTransform.GetChild(count).gameObject;
                slot.SetActive(true);
            }
            else
            {
                slot = Instantiate(factorySlotPrefab, scrollViewTransform);
            }

            ItemData mineral = DataManager.Instance.GetItemData(factory.Mineral);
            if (mineral)
            {
                // The slot prefab must keep this child order: 0 mineral image, 1 name text, 2
                // level text, 3 storage text.
                slot.transform.GetChild(0).GetComponent<Image>().sprite = mineral.image;
            }
            slot.transform.GetChild(1).GetComponent<Text>().text = DataManager.Instance.GetTranslation(factory.FactoryName)
                + " (" + DataManager.Instance.GetTranslation(factory.Location) + ")";
            slot.transform.GetChild(2).GetComponent<Text>().text = "Lv." + level.ToString();
            slot.transform.GetChild(3).GetComponent<Text>().text = storage.ToString() + "/"
                + FactoryPanel.GetStorageCapacity(factory, level).ToString();

            count++;
        }

        // Hides slots left over from an earlier, longer list, for example after a factory stops
        // counting as owned.
        for (int i = count; i < scrollViewTransform.childCount; i++)
        {
            scrollViewTransform.GetChild(i).gameObject.SetActive(false);
        }

        reportText.text = count == 0 ? DataManager.Instance.GetTranslation("NoFactory") : string.Empty;
        // Collect all is enabled only when at least one owned factory has something in storage.
        collectAllButton.interactable = totalStorage > 0;

        ResizeScrollViewer(count);
    }

    private void ResizeScrollViewer(int child)
    {
        // Each slot is 150 high with a gap of 5 between slots: 5 slots give 750 + 20 = 770, while
        // 3 give 460 and 0 give -5, both raised to the 580 floor.
        int height = child * 150 + ((child - 1) * 5);
        if (height < 580)
        {
            height = 580;
        }

        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
    }

    public void OnCollectAllButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        // Sums what CollectMineral moved from each owned factory; saving happens only when that
        // sum is above zero.
        int collected = 0;
        int size = DataManager.Instance.sheetFactory.sheets[0].list.Count;
        for (int i = 0; i < size; i++)
        {
            DataSheetFactory.Param factory = DataManager.Instance.sheetFactory.sheets[0].list[i];
            if (FactoryPanel.IsFactoryOwned(factory))
            {
                collected += FactoryPanel.CollectMineral(factory);
            }
        }

        if (collected == 0)
        {
            GameManager.Instance.ShowTranslationMessage("FactoryStorageEmpty");
        }
        else
        {
            DataManager.Instance.SaveItemData();
            PlayerPrefs.Save();
        }

        // Reloads so the emptied storage and the disabled button show at once.
        LoadFactoryReport();
    }

    public void OnBackButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        isFactoryOpened = false;
        // Writes to disk the storage and tick values that ProduceMineral set while the report was
        // built.
        PlayerPrefs.Save();

        if (IsScenePanel())
        {
            if (HudManager.Instance.IsAdsOn())
            {
                AdmobManager.instance.ShowBannerView();
            }

            // Unpauses before unloading this scene, and clears isSceneOpen afterwards.
            GameManager.isPaused = false;
            SceneManager.UnloadSceneAsync(SCENE_NAME);
            GameManager.isSceneOpen = false;
        }
        else
        {
            // Inside another scene the panel is only hidden, so its slots stay for the next
            // ShowFactoryReport.
            gameObject.SetActive(false);
        }
    }
}
