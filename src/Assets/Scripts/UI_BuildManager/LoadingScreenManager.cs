/*
 * Loads scenes in two steps. The static LoadScene records the target build index and loads the
 * loading scene, which is build index 1. That scene's Start picks a title sprite by language and
 * starts a coroutine. The coroutine loads the target asynchronously, fills the progress bar,
 * waits, fades out, and only then allows the new scene to activate. In Single mode, activation is
 * held back until that final step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingScreenManager : MonoBehaviour { 

    [Header("Loading Visuals")]
    public Image progressBar;
    public Image fadeOverlay;

    [Header("Loading Settings")]
    public LoadSceneMode loadSceneMode;
    public ThreadPriority loadThreadPriority;
    /// <summary>
    /// Static so the value survives the switch to the loading scene. A value of -1 means no target,
    /// and Start then does nothing.
    /// </summary>
    public static int sceneToLoad = -1;
    static int loadingSceneIndex = 1;

    AsyncOperation operation;

    [Header("Timing Settings")]
    public float waitOnLoadEnd = 0.25f;
    public float fadeDuration = 0.25f;

    public Image title;
    public Sprite korTitle;
    public Sprite engTitle;

    public static void LoadScene(int levelNum)
    {
        // Raised only for loading the loading scene itself. StartOperation later replaces it with
        // the priority set in the inspector.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        sceneToLoad = levelNum;
        SceneManager.LoadScene(loadingSceneIndex);
        
    }

    void Start()
    {
        if (sceneToLoad < 0)
        {
            return;
        }

        // Korean gets the Korean title. English and any other value get the English title.
        if(DataManager.Instance.configData.language.CompareTo("Korean") == 0)
        {
            title.sprite = korTitle;
        }
        else if (DataManager.Instance.configData.language.CompareTo("English") == 0)
        {
            title.sprite = engTitle;
        }
        else
        {
            title.sprite = engTitle;
        }
        
        fadeOverlay.gameObject.SetActive(true);
        StartCoroutine(LoadAsync(sceneToLoad));
    }

    IEnumerator LoadAsync(int levelNum)
    {
        ShowLoadingVisuals();

        // Wait for the next frame
        yield return null;

        FadeIn();
        StartOperation(levelNum);

        float lastProgress = 0f;
        // operation.progress is never 1 due to scene activation taking some time
        // For our purposes, if load progress is this close to 1, we're done loading
        while (!DoneLoading())
        {
            yield return null;
            // Writes the bar only when progress has changed.
            if (!Mathf.Approximately(operation.progress, lastProgress))
            {
                progressBar.fillAmount = operation.progress;
                lastProgress = operation.progress;
            }
        }

        ShowCompletionVisuals();
        // Wait for visual stuff before proceeding
        yield return new WaitForSeconds(waitOnLoadEnd);

        FadeOut();
        // Wait for fade
        yield return new WaitForSeconds(fadeDuration);

        // Activation is released only after the fade-out wait, so the new scene appears behind a
        // fully opaque overlay.
        operation.allowSceneActivation = true;
    }

    void StartOperation(int levelNum)
    {
        Application.backgroundLoadingPriority = loadThreadPriority;
        operation = SceneManager.LoadSceneAsync(levelNum, loadSceneMode);
        // In Additive mode activation is not held, and DoneLoading waits for isDone instead.
        if (loadSceneMode == LoadSceneMode.Single)
        {
            // Don't let the scene activate until you allow it to
            operation.allowSceneActivation = false;
        }
    }

    bool DoneLoading()
    {
        // Single mode counts as done at progress 0.9, since with activation held back progress
        // does not pass that point.
        return ((loadSceneMode == LoadSceneMode.Additive) && operation.isDone)
            || ((loadSceneMode == LoadSceneMode.Single) && operation.progress >= 0.9f);
    }

    void FadeIn()
    {
        // Fades the overlay to transparent to reveal the loading screen. The last argument makes
        // the fade ignore time scale.
        fadeOverlay.CrossFadeAlpha(0f, fadeDuration, true);
    }

    void FadeOut()
    {
        // Fades the overlay back to opaque before the scene is activated.
        fadeOverlay.CrossFadeAlpha(1f, fadeDuration, true);
    }

    void ShowLoadingVisuals()
    {
        progressBar.fillAmount = 0f;
    }

    void ShowCompletionVisuals()
    {
        progressBar.fillAmount = 1f;
    }



}
