/*
 * Floor selection panel for one mine. ShowMinePanel stores the chosen gate in player data, reuses
 * or creates one slot per floor, and marks each floor as cleared, current or locked from a
 * PlayerPrefs unlock count. Clicking a slot fills the viewer with that floor; entering writes the
 * floor to player data, sets the destination and loads a scene. Escape closes the viewer if it is
 * open, otherwise the whole panel.
 */
using static DataSheetMine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MinePanel : MonoBehaviour
{
	public Text titleText;
	public RectTransform scrollViewTransform;
	public GameObject slotMinePrefab;
	public ViewerMine mineViewer;

	/// <summary>
	/// Set only by a slot click; OnMineEnterButtonClick reads it, so a slot must be clicked before
	/// entering.
	/// </summary>
	private Param currentMineData;

	public Sprite imgLock;
	public Sprite imgCrashSiteUnlock;
	public Sprite imgCrashSiteCurrent;

	public Text coinAmountText;
	private Gate mineType;

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The viewer counts as open when its CanvasGroup alpha is exactly 1, as set by the
			// slot click.
			if (mineViewer.GetComponent<CanvasGroup>().alpha == 1f)
			{
				OnCancelButtonClick();
			}
			else
			{
				OnBackButtonClick();
			}
		}
	}

	public void ShowMinePanel(Gate map)
	{
		// MineGenerator later reads this value to pick the mine data row.
		DataManager.Instance.playerData.mineType = map;
		mineType = DataManager.Instance.playerData.mineType;
		coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);

		if (HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.HideBannerView();
		}
		GameManager.isUIOpen = true;

		PrepareMineSlot();
		LoadMineFloors();
	}

	/// <summary>
	/// Pools the slots: children beyond the floor count are hidden, and missing ones are created
	/// with the click listener. With 8 children and 5 floors, children 5 to 7 are hidden.
	/// </summary>
	private void PrepareMineSlot()
	{
		int max = DataManager.Instance.GetMaxFloors(mineType);

		for (int i = max; i < scrollViewTransform.childCount; i++)
		{
			scrollViewTransform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < max; i++)
		{
			if (i < scrollViewTransform.childCount)
			{
				scrollViewTransform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				GameObject mineSlot = Instantiate(slotMinePrefab, scrollViewTransform);
				mineSlot.GetComponent<Button>().onClick.AddListener(OnSlotClickEventListener);
			}
		}
	}

	private void LoadMineFloors()
	{
		int max = DataManager.Instance.GetMaxFloors(mineType);
		var keyName = DataManager.Instance.GetSceneNameFromGate(mineType);
		var unlockName = "unlocked" + keyName;
		// The number of cleared floors, stored under "unlocked" plus the scene name; it is 0 if it
		// was never saved.
		int unlocked = PlayerPrefs.GetInt(unlockName, 0);

		titleText.text = DataManager.Instance.GetTranslation(keyName);

		// With 5 floors and unlocked 2, floors 0 and 1 show as cleared, floor 2 as current, and
		// floors 3 and 4 as locked. With unlocked 4, floors 0 to 3 are cleared and the last floor
		// is current.
		for (int i = 0; i < max; i++)
		{
			Param data = DataManager.Instance.GetMineData(mineType, i);
			GameObject slot = scrollViewTransform.GetChild(i).gameObject;

			if (i < unlocked)
			{
				slot.GetComponent<SlotMine>().SetMineData(data, imgCrashSiteUnlock, true);
				slot.GetComponent<Button>().interactable = true;
			}
			else if (i == max - 1)
			{
				if (unlocked > max - 1)
				{
					slot.GetComponent<SlotMine>().SetMineData(data, imgCrashSiteUnlock, true);
					slot.GetComponent<Button>().interactable = true;
				}
				else if (unlocked == max - 1)
				{
					slot.GetComponent<SlotMine>().SetMineData(data, imgCrashSiteCurrent, false);
					slot.GetComponent<Button>().interactable = true;
				}
				else
				{
					slot.GetComponent<SlotMine>().SetMineData(data, imgLock, false);
					slot.GetComponent<Button>().interactable = false;
				}
			}
			else if (i == unlocked)
			{
				slot.GetComponent<SlotMine>().SetMineData(data, imgCrashSiteCurrent, false);
				slot.GetComponent<Button>().interactable = true;
			}
			else
			{
				slot.GetComponent<SlotMine>().SetMineData(data, imgLock, false);
				slot.GetComponent<Button>().interactable = false;
			}
		}
		ResizingScrollViewer(max);
	}

	/// <summary>
	/// Under 6 slots, the layout flows freely at 1920 wide. From 6 up, it uses two fixed rows, and
	/// with 11 floors the width is (11+3)/2 = 7 columns, so 7*300 + 6*20 = 2220; widths under 1920
	/// are raised to 1920.
	/// </summary>
	private void ResizingScrollViewer(int childCount)
	{
		if (childCount < 6)
		{
			scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.Flexible;
			scrollViewTransform.sizeDelta = new Vector2(1920, scrollViewTransform.sizeDelta.y);
		}
		else
		{
			scrollViewTransform.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
			scrollViewTransform.GetComponent<GridLayoutGroup>().constraintCount = 2;

			int dummyCount = childCount + 3;
			int rowCount = dummyCount / 2;
			int xSize = rowCount * 300 + ((rowCount - 1) * 20);
			if (xSize < 1920)
			{
				xSize = 1920;
			}

			scrollViewTransform.sizeDelta = new Vector2(xSize, scrollViewTransform.sizeDelta.y);
		}
	}

	/// <summary>
	/// Restores the banner that ShowMinePanel hid and clears the UI-open flag.
	/// </summary>
	public void OnBackButtonClick()
	{
		GameManager.isUIOpen = false;
		if (HudManager.Instance.IsAdsOn())
		{
			AdmobManager.instance.ShowBannerView();
		}
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		gameObject.SetActive(false);
	}

	private void CleanSlots()
	{
		for (int i = scrollViewTransform.childCount - 1; i >= 0; --i)
		{
			Destroy(scrollViewTransform.GetChild(i).gameObject);
		}

		scrollViewTransform.DetachChildren();
	}

	/// <summary>
	/// Finds the clicked slot through the EventSystem's selected object and shows that slot's mine
	/// data.
	/// </summary>
	public void OnSlotClickEventListener()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK_POP);
		GameObject obj = EventSystem.current.currentSelectedGameObject;
		if (obj)
		{
			mineViewer.GetComponent<CanvasGroup>().alpha = 1f;
			mineViewer.GetComponent<CanvasGroup>().blocksRaycasts = true;
			currentMineData = obj.GetComponent<SlotMine>().mineData;
			mineViewer.ShowMine(currentMineData);
		}
	}

	public void OnMineEnterButtonClick()
	{
		coinAmountText.text = Services.GetCommaString(DataManager.Instance.playerData.coin);
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		mineViewer.GetComponent<CanvasGroup>().alpha = 0f;
		mineViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;

		// The floor and destination must be stored before LoadScene, because the mine scene reads
		// them from DataManager.
		DataManager.Instance.playerData.currentFloor = currentMineData.Floor;
		var sceneName = DataManager.Instance.GetSceneNameFromGate(mineType);
		DataManager.Instance.SetDestination(sceneName);

		var prevSceneName = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
		FindObjectOfType<SceneController>().LoadScene(prevSceneName);

		OnBackButtonClick();
	}

	/// <summary>
	/// Setting alpha to 0 also makes the Escape handler treat the viewer as closed, and turning off
	/// raycast blocking stops it from catching clicks.
	/// </summary>
	public void OnCancelButtonClick()
	{
		SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
		mineViewer.GetComponent<CanvasGroup>().alpha = 0f;
		mineViewer.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}
}
