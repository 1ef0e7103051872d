/*
 * On Awake, walks the building list in the first sheet of the building data and hides each
 * locked-building object whose name matches a building saved as 1 in PlayerPrefs. It then shows or
 * hides the Mars gate from the "SpaceShip" flag in PlayerPrefs.
 */
using UnityEngine;
using System;

public class Kingdom : MonoBehaviour
{
    public GameObject marsGate;
    public GameObject[] lockedBuildings;
    
    void Awake()
    {
        DataSheetBuilding.Param param;
        for (int i = 0; i < DataManager.Instance.sheetBuilding.sheets[0].list.Count; ++i)
        {
            param = DataManager.Instance.GetBuildingData(DataManager.Instance.sheetBuilding.sheets[0].list[i].Building);

            // A value of 1 marks the building as unlocked. A missing key defaults to 0, so that
            // building stays locked.
            if (PlayerPrefs.GetInt(param.Building, 0) == 1)
            {
                for(int j = 0; j < lockedBuildings.Length; ++j)
                {
                    // Matching uses GameObject names, so each object must be named exactly as its
                    // Building entry in the sheet.
                    if(param.Building.CompareTo(lockedBuildings[j].name) == 0)
                    {
                        lockedBuildings[j].SetActive(false);
                    }
                }
            }
        }

        OpenMarsGate();
    }
    
    public void OpenMarsGate()
    {
        // The gate shows only when the stored value is exactly 1. A missing key or any other value
        // hides it.
        int isSpaceShip = PlayerPrefs.GetInt("SpaceShip", 0);
        if (isSpaceShip == 1)
        {
            marsGate.SetActive(true);
        }
        else
        {
            marsGate.SetActive(false);
        }
    }
}
