/*
 * Runs the mission list scene. It builds one MissionSlot for each quest row, and filters the list
 * by each slot's isCompleted flag. Start marks a scene as open and hides the ad banner;
 * OnBackButtonClick undoes this and unloads the "UIMissionPanel" scene. Each filter hides or shows
 * the existing slots, then resizes the scroll content to fit the visible ones.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MissionPanel : MonoBehaviour
{
    public RectTransform scrollViewTransform;
    public MissionSlot missionSlotPrefab;

    public Image allButton;
    public Image completeButton;
    public Image incompleteButton;
    public Color selectedColor;
    public Color defaultColor;

    void Start()
    {
        // Cleared again in OnBackButtonClick after the unload request.
        GameManager.isSceneOpen = true;

        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.HideBannerView();
        }
        LoadMissionReport();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClick();
        }
    }

    private void LoadMissionReport()
    {
        CleanSlots();
        int size = DataManager.Instance.sheetQuest.sheets[0].list.Count;

        for (int i = 0; i < size; i++)
        {
            AddMissionReport(i);
        }

        ResizeScrollViewer(size);

        allButton.color = selectedColor;
        completeButton.color = defaultColor;
        incompleteButton.color = defaultColor;
    }

    // 스크롤뷰 크기를 미션 레포트양에 따라 재지정
    private void ResizeScrollViewer(int child)
    {
        // Each slot is 150 units, with 5 between slots. Example: 4 slots give 600 + 15 = 615.
        // Three slots give 460 and zero slots give -5; both are raised to the 580 minimum.
        int height = child * 150 + ((child - 1) * 5);

        if (height < 580)
        {
            height = 580;
        }

        scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
    }

    // 미션 수령 정보 로딩
    private void AddMissionReport(int idx)
    {
        DataSheetQuest.Param quest = DataManager.Instance.sheetQuest.sheets[0].list[idx];
        MissionSlot missionSlot = Instantiate(missionSlotPrefab, scrollViewTransform);
        // The quester id is both the displayed text key and the PlayerPrefs key that MissionSlot
        // reads.
        missionSlot.SetMissionSlotAttr(quest.Quester, quest.Country);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////

    public void OnBackButtonClick()
    {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        if (HudManager.Instance.IsAdsOn())
        {
            AdmobManager.instance.ShowBannerView();
        }

        GameManager.isPaused = false;
        // This unloads the panel by scene name, so it must have been loaded additively under that
        // name.
        SceneManager.UnloadSceneAsync("UIMissionPanel");
        GameManager.isSceneOpen = false;
    }

    // 슬롯을 전부 초기화 - 삭제
    private void CleanSlots()
    {
        for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
        {
            Destroy(scrollViewTransform.GetChild(i).gameObject);
        }

        // Destroy is deferred to the end of the frame, so detaching removes the old slots from
        // childCount at once; new slots and later resizes then count only the new rows.
        scrollViewTransform.DetachChildren();
    }

    public void OnAllViewButtonClick()
    {
        allButton.color = selectedColor;
        completeButton.color = defaultColor;
        incompleteButton.color = defaultColor;

        for (int i = 0; i < scrollViewTransform.childCount; i++)
        {
            GameObject child = scrollViewTransform.GetChild(i).gameObject;
            if (child.activeSelf == false)
                child.SetActive(true);
        }

        ResizeScrollViewer(scrollViewTransform.childCount);
    }

    public void OnCompleteViewButtonClick()
    {
        allButton.color = defaultColor;
        completeButton.color = selectedColor;
        incompleteButton.color = defaultColor;

        // Counts only the slots left visible, so the content height matches the filtered list.
        int childCount = 0;

        for (int i = 0; i < scrollViewTransform.childCount; i++)
        {
            GameObject child = scrollViewTransform.GetChild(i).gameObject;

            if (child.GetComponent<MissionSlot>().isCompleted)
            {
                childCount++;

                if (child.activeSelf == false)
                    child.SetActive(true);
            }
            else
            {
                if (child.activeSelf == true)
                    child.SetActive(false);
            }
        }

        ResizeScrollViewer(childCount);
    }

    public void OnIncompleteViewButtonClick()
    {
        allButton.color = defaultColor;
        completeButton.color = defaultColor;
        incompleteButton.color = selectedColor;

        int childCount = 0;

        for (int i = 0; i < scrollViewTransform.childCount; i++)
        {
            GameObject child = scrollViewTransform.GetChild(i).gameObject;

            if (child.GetComponent<MissionSlot>().isCompleted)
            {
                if (child.activeSelf == true)
                    child.SetActive(false);
            }
            else
            {
                // Mirror of the completed filter: incomplete slots are shown and counted,
                // completed ones hidden.
                childCount++;

                if (child.activeSelf == false)
                    child.SetActive(true);
            }
        }

        ResizeScrollViewer(childCount);
    }
}
