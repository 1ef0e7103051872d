/*
 * Singleton message box that shows either a given string or a translated minimum-level notice by
 * making its CanvasGroup visible and raycast-blocking, and hides it again on click. The static
 * isOpened flag tracks whether the box is showing, for other code to check.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour {

    private static TextManager instance = null;

    public static TextManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazily looks up a scene object named exactly TextManager on first access and
                // caches its component.
                instance = GameObject.Find("TextManager").GetComponent<TextManager>();
            }

            return instance;
        }
    }

    public Text messageText;
    public Transform messageDialog;
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    public static bool isOpened = false;

    public void DisplayMessage(string message)
    {
        isOpened = true;
        // Moves the dialog to y = 10 in world space, keeping its x and z.
        messageDialog.position = new Vector3(messageDialog.position.x, 10, messageDialog.position.z);
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        messageText.text = message;
    }

    public void Locked(int minimumLevel)
    {
        isOpened = true;
        messageDialog.position = new Vector3(messageDialog.position.x, 10, messageDialog.position.z);
        GetComponent<CanvasGroup>().alpha = 1;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // The shared builder is cleared and reused; the message is the translated prefix, the
        // level number, then the translated suffix.
        stringBuilder.Length = 0; stringBuilder.Append(DataManager.Instance.GetTranslation("MinimumLevel"));
        stringBuilder.Append(minimumLevel.ToString());
        stringBuilder.Append(DataManager.Instance.GetTranslation("MinimumRequired"));
        messageText.text = stringBuilder.ToString();
    }

    public void OnTextBoxClick()
    {
        isOpened = false;
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
