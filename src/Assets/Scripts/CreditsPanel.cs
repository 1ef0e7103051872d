/*
 * Shows and hides the credits panel by switching its CanvasGroup's alpha and raycast blocking,
 * tracking visibility in isOpened; only closing plays a click sound.
 */
using UnityEngine;
using UnityEngine.UI;


public class CreditsPanel : MonoBehaviour
{
    public bool isOpened;

    public void OpenCreditsPanel()
    {
        isOpened = true;

        GetComponent<CanvasGroup>().alpha = 1.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void CloseCreditsPanel()
    {
        isOpened = false;

        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);

        GetComponent<CanvasGroup>().alpha = 0.0f;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
