using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelController : MonoBehaviour
{
    private static PanelController instance;
    public Text progressText;
    public CanvasGroup faderCanvasGroup;
    public float fadeDuration = 0.2f;
    private bool isFading;

    [Header("Loading Settings")]
    public LoadSceneMode loadSceneMode;
    public ThreadPriority loadThreadPriority;

    // A reference to the load operation.
    AsyncOperation operation;

    public Image title;
    public Sprite korTitle;
    public Sprite engTitle;

    public static PanelController Instance
    {
        get
        {
            // The first lookup is cached. It stays null if no PanelController exists in the scene.
            if(instance == null)
            {
                instance = FindObjectOfType<PanelController>();
            }
            return instance;
        }
    }
    void Start()
    {
        progressText.text = "0%";

        // Any language other than Korean shows the English title.
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0)
        {
            title.sprite = korTitle;
        }
        else if (DataManager.Instance.configData.language.CompareTo("English") == 0)
        {
            title.sprite = engTitle;
        }
        else
        {
            // 언어셋팅이 없을 경우 기본적으로 무조건 영어로 표기한다.
            title.sprite = engTitle;
        }
    }

    public void LoadScene(string sceneName)
    {
        // Calls are ignored only while a fade is running.
        if (isFading)
            return;

        progressText.text = "0%";
        StartCoroutine(FadeAndSwitchScenes(sceneName));
    }

    // Responsible for handling the timing of the switch
    private IEnumerator FadeAndSwitchScenes(string sceneName)
    {
        // The order is fade to opaque, load, then fade back, so the load happens behind the fader.
        yield return StartCoroutine(Fade(1f));
        yield return StartCoroutine(LoadSceneAndSetActive(sceneName));
        yield return StartCoroutine(Fade(0f));
    }

    // Starts the load operation and waits until it is finished
    private IEnumerator LoadSceneAndSetActive(string sceneName)
    {
        StartOperation(sceneName);

        // Keep track of the last progress value so we can trigger the progress event only when the value changes
        float lastProgress = 0f;

        while (!DoneLoading())
        {
            // Yields before reading progress, so the text first updates a frame after the load
            // starts.
            yield return null;

            // Refresh the progress text when the value changes
            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                progressText.text = (operation.progress * 100f).ToString("N0") + "%";
                lastProgress = operation.progress;
            }
        }
    }

    // Begin to load the scene you specify
    private void StartOperation(string sceneName)
    {
        // Set the priority of the thread used for loading the
        Application.backgroundLoadingPriority = loadThreadPriority;

        // Begin to load the Scene you specify
        operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // Don't let the Scene activate until you allow it to
        if (loadSceneMode == LoadSceneMode.Single)
        {
            operation.allowSceneActivation = false;
        }
    }

    // Allow a held-back activation once the scene has loaded, then check if the load has been completed
    private bool DoneLoading()
    {
        // Unity stops async progress at 0.9 while activation is held, so activation is released at
        // that point.
        if (loadSceneMode == LoadSceneMode.Single && operation.progress >= 0.9f)
        {
            operation.allowSceneActivation = true;
        }
        return operation.isDone;
    }

    private IEnumerator Fade(float finalAlpha)
    {
        isFading = true;
        // Blocks UI input while the fader is changing.
        faderCanvasGroup.blocksRaycasts = true;
        // The speed is fixed at the start, so any fade lasts fadeDuration. For example, 1 → 0 over
        // 0.2 s is 5 per second.
        float fadeSpeed = Mathf.Abs(faderCanvasGroup.alpha - finalAlpha) / fadeDuration;
        while (!Mathf.Approximately(faderCanvasGroup.alpha, finalAlpha))
        {
            faderCanvasGroup.alpha = Mathf.MoveTowards(faderCanvasGroup.alpha, finalAlpha, fadeSpeed * Time.deltaTime);
            yield return null;
        }
        isFading = false;
        faderCanvasGroup.blocksRaycasts = false;
    }
}
