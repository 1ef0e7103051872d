/*
 * Controls the dictionary overlay scene. Closing, by button or by Escape while
 * GameManager.isUIOpen is set, clears the pause flag and unloads the UIMinerDictionaryPanel scene,
 * and the two tab handlers switch between the mineral and monster views.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MinerDictionaryPanel : MonoBehaviour
{

    public GameObject mineralDictionary;
    public GameObject monsterDictionary;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && GameManager.isUIOpen)
        {
            OnCloseButtonClick();
        }
    }
    public void OnCloseButtonClick()
    {
        GameManager.isPaused = false;
        SceneManager.UnloadSceneAsync("UIMinerDictionaryPanel");
    }

    public void OnMineralDictionaryButtonClick()
    {
        monsterDictionary.SetActive(false);
        mineralDictionary.SetActive(true);
    }

    public void OnMonsterDictionaryButtonClick()
    {
        mineralDictionary.SetActive(false);
        monsterDictionary.SetActive(true);
    }
   
}
