using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen to black, swaps the single additively loaded gameplay scene, then sets the HUD
/// according to what the new scene contains.
/// </summary>
public class SceneController : MonoBehaviour
{

    public float fadeDuration = 0.2f;               // Determines how long this canvas group will take to fade from 1 to 0, or vice versa.

    public Text progressText;                       // This reference is used to set the loading progress each frame.
    public CanvasGroup faderCanvasGroup;            // Reference to the canvas group that is used to fade in between scenes.
    private bool isFading;                          // Whether the canvas group is currently fading in or out.

    public Image title;
    public Sprite korTitle;
    public Sprite engTitle;

    [Header("Loading Settings")]
    public UnityEngine.SceneManagement.LoadSceneMode loadSceneMode;   // The configured load mode; scenes themselves are always loaded additively.
    public ThreadPriority loadThreadPriority;                                                      // The thread priority while loading in the background.

    private AsyncOperation operation;                                                                                       // The AsyncOperation, which is just like a Coroutine but with properties and no yield.

    IEnumerator Start() {

        // The Korean title is used only for the exact string "Korean". Any other language gets the
        // English title.
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0) {
            title.sprite = korTitle;
        }
        else if (DataManager.Instance.configData.language.CompareTo("English") == 0) {
            title.sprite = engTitle;
        }
        else {
            title.sprite = engTitle;
        }

        progressText.text = "0%";
        // Start with a black screen.
        faderCanvasGroup.alpha = 1;

        // Load it and set it to active.
        string startingScene = DataManager.Instance.GetSceneNameFromGate(DataManager.Instance.playerData.startSceneName);
        // The screen stays fully opaque until the starting scene has loaded and been made active.
        yield return StartCoroutine(LoadSceneAndSetActive(startingScene));

        // Start fading to a clear screen.
        StartCoroutine(Fade(0f));
    }

    public void LoadScene(SceneReaction sceneReaction) {
        progressText.text = "0%";
        // If we're not already doing this...
        if (isFading)
            return;

        string sceneName = DataManager.Instance.GetSceneNameFromGate(sceneReaction.sceneName);

        // ... start loading.
        StartCoroutine(FadeAndSwitchScenes(sceneName));
    }

    public void LoadScene(string sceneName) {
        progressText.text = "0%";
        // If we're not already doing this...
        if (isFading)
            return;

        // ... start loading.
        StartCoroutine(FadeAndSwitchScenes(sceneName));
    }

    // This is used to slowly fade to a color and then switch scene and fade out again.
    IEnumerator FadeAndSwitchScenes(string sceneName) {

        // The player is deactivated before the fade and reactivated only once the new scene is
        // active.
        GameManager.Instance.DeactivatePlayer();

        // Start fading to black.
        yield return StartCoroutine(Fade(1f));
        // Still busy until the fade back in: no other switch may start while the scenes change.
        isFading = true;

        if (GameManager.Instance.isChallengeMode) {
            GameManager.Instance.DisableSummonMode();
        }

        // Data is saved while the old scene is still loaded, before it is unloaded.
        DataManager.Instance.SaveItemData();
        DataManager.Instance.SavePlayerData();
        DataManager.Instance.SaveConfigData();

        // Unload the previous scene and wait for it to happen.
        yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene().buildIndex);

        // Load the new scene and wait for it to happen.
        yield return StartCoroutine(LoadSceneAndSetActive(sceneName));

        // The scene name doubles as the translation key for the arrival message. A HeadUpMessage
        // must exist in a loaded scene.
        string message = DataManager.Instance.GetTranslation(sceneName);
        FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage(message);

        yield return StartCoroutine(Fade(0f));
    }

    // Load the scene and set it to active.
    IEnumerator LoadSceneAndSetActive(string sceneName) {

        // Call StartOperation and wait until it is finished.
        StartOperation(sceneName);

        // While we're waiting for the operation to finish.
        float lastProgress = 0f;
        while (!DoneLoading()) {
            yield return null;
            // The text is rewritten only when progress changes. With activation held back, Unity
            // stops progress at 0.9 until activation is allowed.
            if (!Mathf.Approximately(operation.progress, lastProgress)) {
                progressText.text = (operation.progress * 100f).ToString("N0") + "%";
                lastProgress = operation.progress;
            }
        }

        SoundManager.Instance.PlayMusic(BgmClip.FIELD);

        // Get the Scene instance of the newly loaded scene. Also this assumes that the Scene was loaded at the end of the currently loaded Scenes and that no additional scenes have been loaded in the meantime.
        Scene newlyLoadedScene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
        // Set the newly loaded scene as the active scene (this marks it as the one to be unloaded next).
        SceneManager.SetActiveScene(newlyLoadedScene);

        // Runs only after the new scene is active, so lookups below search it as well.
        GameManager.Instance.ActivatePlayer();

        HudManager.Instance.RefreshMineral(0);
        HudManager.Instance.RefreshEnemy(0);

        HudManager.Instance.TurnOffExitHud();
        HudManager.Instance.TurnOffStageCleaHud();
        HudManager.Instance.TurnOffChestHud();

        HudManager.Instance.TurnOffAutoPlay();

        // normal district ? boss stage ?
        if ((FindObjectOfType<MineRespawner>() == null) && (FindObjectOfType<FieldDesigner>() == null)) {

            // Neither MineRespawner nor FieldDesigner is present. The boss chance is cleared and
            // the world map HUD is shown without swipe, auto play or bombs.
            HudManager.Instance.ToggleSwipeButton(false);

            DataManager.Instance.playerData.bossChance = 0;
            HudManager.Instance.ToggleBossChance(0);

            HudManager.Instance.TurnOffBossExitHud(false);

            HudManager.Instance.TurnOnWorldMapHud();

            HudManager.Instance.ToggleAutoPlayButton(false);
            HudManager.Instance.EnableBombSlot(false);
        }
        else if (FindObjectOfType<MineRespawner>() != null) {

            // MineRespawner is checked first, so a scene with both uses this branch: exit HUD, no
            // world map.
            HudManager.Instance.TurnOnExitHud();

            HudManager.Instance.ToggleSwipeButton(true);

            HudManager.Instance.TurnOffWorldMapHud();

            HudManager.Instance.ToggleAutoPlayButton(true);
            HudManager.Instance.EnableBombSlot(true);
        }
        else {

            // Only a FieldDesigner is present. The world map HUD is shown together with gameplay
            // controls.
            HudManager.Instance.ToggleSwipeButton(true);

            HudManager.Instance.TurnOnWorldMapHud();

            HudManager.Instance.ToggleAutoPlayButton(true);
            HudManager.Instance.EnableBombSlot(true);
        }
    }

    void StartOperation(string sceneName) {
        // Set the priority on the background thread making it load faster.
        Application.backgroundLoadingPriority = loadThreadPriority;

        // Always additive, whatever loadSceneMode is set to. loadSceneMode only decides whether
        // activation is held back.
        operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // Hold back activation when a single scene load is configured.
        if (loadSceneMode == LoadSceneMode.Single)
            operation.allowSceneActivation = false;
    }

    /// <summary>
    /// Must be polled each frame. With activation held back, the operation can finish only after
    /// this sets allowSceneActivation.
    /// </summary>
    bool DoneLoading() {
        // A held-back activation is allowed once the scene has loaded; then check that the operation is complete.
        if (loadSceneMode == LoadSceneMode.Single && operation.progress >= 0.9f)
            operation.allowSceneActivation = true;
        if (operation.isDone)
            return true;
        else
            return false;
    }

    // Fade to a certain alpha.
    IEnumerator Fade(float finalAlpha) {
        // We're currently fading.
        isFading = true;

        // Make sure the CanvasGroup blocks Raycasts so that it can't be clicked while transitioning between scenes.
        faderCanvasGroup.blocksRaycasts = true;

        // Calculate how fast the CanvasGroup should fade based on it's current alpha, it's final alpha and how long it has to change between the two.
        float fadeSpeed = Mathf.Abs(faderCanvasGroup.alpha - finalAlpha) / fadeDuration;

        // While the CanvasGroup hasn't reached the final alpha yet...
        while (!Mathf.Approximately(faderCanvasGroup.alpha, finalAlpha)) {
            // fadeSpeed stays fixed, so the fade is linear and lasts fadeDuration. For example, 1
            // → 0 over 0.2 seconds moves 5 alpha per second. An alpha already at the target skips
            // the loop.
            faderCanvasGroup.alpha = Mathf.MoveTowards(faderCanvasGroup.alpha, finalAlpha, fadeSpeed * Time.deltaTime);
            yield return null;
        }

        isFading = false;

        faderCanvasGroup.blocksRaycasts = false;
    }
}
