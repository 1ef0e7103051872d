/*
 * Shows a pet either as locked, with a bar of progress toward hiring it, or as unlocked, with its
 * level, translated name, image and a party label. Hire progress and level are read from
 * PlayerPrefs keys built from the pet's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotPet : MonoBehaviour
{
    public GameObject lockedObject;
    public GameObject unlockedObject;

    public Text level;
    public Text alias;
    public Image image;
    public Text party;

    public Image remainBar;
    public Text remainText;

    public DataSheetPet.Param param;

    public void SetSlotAttr(DataSheetPet.Param petParam)
    {
        param = petParam;
        int hiredCount = PlayerPrefs.GetInt(param.Name, 0);

        // Unlocked once the saved hire count, 0 when absent, reaches the sheet's Hire threshold.
        if (hiredCount >= param.Hire)
        {
            lockedObject.SetActive(false);
            unlockedObject.SetActive(true);

            int currentLevel = PlayerPrefs.GetInt(param.Name + "Level", 1);

            // Levels 9 and above get the MAX tag; a missing level key reads as 1.
            if (currentLevel >= 9)
            {
                level.text = "Lv." + currentLevel.ToString() + " (MAX)";
            }
            else
            {
                level.text = "Lv." + currentLevel.ToString();
            }

            alias.text = DataManager.Instance.GetTranslation(param.Name);
            image.sprite = PetManager.Instance.GetPetImage(param.Name);

            if (PetManager.Instance.IsParty(param.Name))
            {
                party.text = DataManager.Instance.GetTranslation("Party");
            }
            else
            {
                party.text = string.Empty;
            }
        }
        else
        {
            lockedObject.SetActive(true);
            unlockedObject.SetActive(false);

            // Example: 3 of 4 hires gives 0.75, a three-quarter bar and "75%".
            float progressRate = (float)hiredCount / param.Hire;

            remainBar.fillAmount = progressRate;
            remainText.text = (progressRate * 100.0f).ToString("N0") + "%";
        }
    }
}
