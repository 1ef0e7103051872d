/*
 * Fills one mission row with the translated quester and location, and shows its completion state,
 * read from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSlot : MonoBehaviour
{
    public Text questerText;
    public Text locationText;
    public Text statusText;
    public bool isCompleted = false;

    // 미션 슬룻에 정보 입력
    public void SetMissionSlotAttr(string quester, string location)
    {
        questerText.text = DataManager.Instance.GetTranslation(quester);
        locationText.text = DataManager.Instance.GetTranslation(location);

        // Keyed by the untranslated quester id; a missing key reads as 0 (incomplete), and any
        // non-zero value counts as completed. MissionPanel's filters read isCompleted.
        int complete = PlayerPrefs.GetInt(quester, 0);

        if (complete == 0)
        {
            isCompleted = false;
            statusText.color = new Color(0.8f, 0.8f, 0.8f, 1f);
            statusText.text = DataManager.Instance.GetTranslation("Incompleted");
        }
        else
        {
            isCompleted = true;
            statusText.color = new Color(0f, 0.8f, 0f, 1f);
            statusText.text = DataManager.Instance.GetTranslation("Completed");
        }
    }
}
