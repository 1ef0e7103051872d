/*
 * World map panel that, when shown, pauses the game, hides the banner ad and scrolls to the pin
 * for the current gate's scene; closing it undoes all three. Pin positions are cached by pin name
 * on the first ShowWorldMap call, and each pin's child text is set to its access level at the same
 * time. A dungeon list is built once at Start from the scene-level sheet, one slot per mine on
 * this planet. Sorting by name or level reorders the data list and rewrites the existing slots in
 * place. The file also defines the slot data class and its two comparers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WorldMapPanel : MonoBehaviour 
{
	public Transform[] pinPoints;
	public ScrollRect scrollRect;
	public GameObject locationIndicator;
	public GameObject dungeonPanel;
	public RectTransform scrollViewTransform;
	public DungeonSlot dungeonSlotPrefab;
	/// <summary>
	/// Only scene rows with this planet number become dungeon slots.
	/// </summary>
	protected int planet = 0;
	/// <summary>
	/// Maps pin name to local position; filled once, on the first call to ShowWorldMap.
	/// </summary>
	private Dictionary<string, Vector3> locations = new Dictionary<string, Vector3>();
	/// <summary>
	/// Holds slot data in the same order as the slot children, so entry i feeds child i.
	/// </summary>
	private List<DungeonParam> dungeonList = new List<DungeonParam>();

	private DungeonLevelComparaer sortLevelComparaer = new DungeonLevelComparaer();
	private DungeonNameComparaer sortNameComparaer = new DungeonNameComparaer();
	
	private void Start () 
	{
		dungeonPanel.SetActive(false);
		CreateDungeonLocation();
	}
	
	private void Update ()
	{
        // Escape closes the panel the same way as the close button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClick();
        }
    }

	
	public void OnCloseButtonClick()
	{
		// Clears the pause and UI flags set by ShowWorldMap and shows the banner again if ads are
		// on.
		GameManager.isPaused = false;
		GameManager.isUIOpen = false;
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);        
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.ShowBannerView();

        gameObject.SetActive(false);
	}

	public void ShowWorldMap(Gate gate)
	{
		// Pins are read only on the first call; an empty cache is what marks that call.
		if(locations.Count == 0)
		{
			for(int i=0; i < pinPoints.Length; i++)
			{
				locations.Add(pinPoints[i].name, pinPoints[i].localPosition);
				SetLevelingText(pinPoints[i]);
			}
		}

		GameManager.isPaused = true;
		GameManager.isUIOpen = true;
        if (HudManager.Instance.IsAdsOn())
            AdmobManager.instance.HideBannerView();

        string code = DataManager.Instance.GetSceneNameFromGate(gate);
		// If the gate's scene has no pin, the indicator stays where it was last placed.
		if(locations.ContainsKey(code))
		{
			locationIndicator.transform.localPosition = locations[code];
		}
		
		// Converts the indicator's position into scroll fractions against a 3840 by 2160 map: x =
		// -1920 gives 0.5 horizontally, and y = -540 gives 1 - 0.25 = 0.75 vertically.
		scrollRect.horizontalNormalizedPosition = Mathf.Abs(locationIndicator.transform.localPosition.x) / 3840f;
		scrollRect.verticalNormalizedPosition = 1 - (Mathf.Abs(locationIndicator.transform.localPosition.y) / 2160f);
	}
	
	private void SetLevelingText(Transform location)
	{
		// A negative access level leaves the label empty; the label is the pin's first child.
		int level = DataManager.Instance.GetSceneAccessLevel(location.name);
		Text text = location.GetChild(0).GetComponent<Text>();
		
		if(level >= 0)
		{
			text.text = "(Lv." + level.ToString() + ")";
		}
		else
		{
			text.text = string.Empty;
		}
	}

	public void OnCloseDungeonPanelButtonClick ()
	{
		dungeonPanel.SetActive(false);
	}
	
	public void OnDungeonViewButtonClick()
	{
		dungeonPanel.SetActive(true);
	}

	public void OnSortByNameButtonClick()
	{
		dungeonList.Sort(sortNameComparaer);
		RefreshDungeonLocation();
	}

	public void OnSortByLevelButtonClick()
	{
		dungeonList.Sort(sortLevelComparaer);
		RefreshDungeonLocation();
	}

	private void CreateDungeonLocation()
	{
		CleanSlots();
		
		int count = DataManager.Instance.sheetSceneLevel.sheets[0].list.Count;
		for(int i=0; i < count; i++)
		{
			DataSheetSceneLevel.Param param =  DataManager.Instance.sheetSceneLevel.sheets[0].list[i];

			// Keeps only MINE rows on this planet with a non-negative level; location and name are
			// stored already translated.
			if(param.Planet == planet && param.Level >= 0 && param.Type.CompareTo("MINE") == 0)
			{
				DungeonSlot slot = Instantiate(dungeonSlotPrefab, scrollViewTransform);
				DungeonParam dungeonParam = new DungeonParam();
				dungeonParam.Level = param.Level;
				dungeonParam.Location = DataManager.Instance.GetTranslation(param.Location);
				dungeonParam.Name = DataManager.Instance.GetTranslation(param.Name);
				dungeonList.Add(dungeonParam);
				slot.SetSlotAttr(dungeonParam);
			}
		}
		
		ResizeScrollViewer(scrollViewTransform.childCount);
	}
	
	private void RefreshDungeonLocation()
	{
		// Walks the slots in child order, pairing child i with dungeonList[i]; a child without a
		// DungeonSlot is skipped but still uses up its index.
		for(int i=0; i < scrollViewTransform.childCount; i++)
		{
			DungeonSlot slot = scrollViewTransform.GetChild(i).GetComponent<DungeonSlot>();
			
			if(slot)
			{
				slot.SetSlotAttr(dungeonList[i]);
			}
		}
	}
	
	private void CleanSlots()
	{
		for (int i = scrollViewTransform.childCount - 1; i >= 0; i--)
		{
			Destroy(scrollViewTransform.GetChild(i).gameObject);
		}
		// Destroy takes effect only at the end of the frame, so DetachChildren removes the old
		// slots from the hierarchy at once and the child count read afterwards counts only new
		// slots.
		scrollViewTransform.DetachChildren();
	}
	
	private void ResizeScrollViewer(int childCount)
	{
		// Allows 150 per slot plus 5 between slots, with a minimum of 580: 3 slots give 450 + 10 =
		// 460, raised to 580, and 5 slots give 750 + 20 = 770.
		int height = childCount * 150 + (childCount - 1) * 5;
		if(height < 580)
			height = 580;
		scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, height);
	}
}

/// <summary>
/// Display data for one dungeon slot; Name and Location hold translated text.
/// </summary>
public class DungeonParam
{
	public string Name;
	public string Location;
	public int Level;
}

/// <summary>
/// Orders entries by ascending level, placing null entries first.
/// </summary>
public class DungeonLevelComparaer : IComparer<DungeonParam>
{
    public int Compare(DungeonParam x, DungeonParam y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }

        if (y == null)
        {
            return 1;
        }
		
		// Only the sign of the difference is used, reduced to -1, 0 or 1.
		int order = x.Level - y.Level;
		
		if(order < 0)
		{
			return -1;
		}
		else if(order > 0)
		{
			return 1;
		}
		else
		{
			return 0;
		}
    }
}

/// <summary>
/// Orders entries by name using string CompareTo, placing null entries first.
/// </summary>
public class DungeonNameComparaer : IComparer<DungeonParam>
{
    public int Compare(DungeonParam x, DungeonParam y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return -1;
        }

        if (y == null)
        {
            return 1;
        }
		
		return x.Name.CompareTo(y.Name);
    }
}
