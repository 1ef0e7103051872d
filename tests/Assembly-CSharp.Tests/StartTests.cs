/*
 * Starts the game from the title screen to check a new game, continuing a save, the language
 * choice and the settings panel. Each GameRun opens at the title. Passing an earlier run's
 * PrefsPath makes the new run reuse that save.
 */
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewGameShowsTheNewPlayerOnTheHudAndALaterRunContinuesIt()
        {
            string prefs;
            using (var run = new GameRun())
            {
                prefs = run.PrefsPath;
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
                // A new miner loads the tutorial scene alongside the game scene. The HUD shows 0
                // coins, full hp, empty exp and 9 potions.
                Assert.Equal("GameScene Tutorial", Scenes());
                Assert.Equal(new[] { "0", "100/100", "0/50", "9" }, new[] { run.Text("HudManager/coinText"), run.Text("HudManager/hpText"), run.Text("HudManager/expText"), run.Text("HudManager/remainPotionText") });
                Assert.DoesNotContain("[exception]", run.Log);
                // Skipped while the intro is open, the tutorial leaves no lock: at home the Back key offers the title.
                run.Do("click HudManager/TutorialSkipButton", "wait 3", "key Escape", "wait 1", "click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal("MainScene", Scenes());
            }
            using (var run = new GameRun(prefs))
            {
                // The saved game makes the continue button visible, and continuing lands at home
                // as a miner.
                Assert.True(Host.Shell.Find("TitlePanel/continueButton").activeSelf);
                run.Do("click TitlePanel/continueButton", "wait 3");
                Assert.Equal("GameScene MyHome", Scenes());
                Assert.Equal(PlayerType.MINER, DataManager.Instance.playerData.characterType);
            }
        }

        [Fact]
        public void TheLanguageChosenChangesTheTranslatedTexts()
        {
            using (var run = new GameRun())
            {
                Assert.Equal("New Game", run.Text("TitlePanel/newGameText"));
                run.Do("click TitlePanel/OnConfigButtonClick", "click Config/OnLanguageButtonClick", "wait 0.1", "click LanguagePanel/OnKoreanButtonClick", "click LanguagePanel/CloseLanguagePanel", "wait 0.1");
                // The title text is expected to change only after the Korean button is pressed and
                // the language panel is closed.
                Assert.Equal("새 게임", run.Text("TitlePanel/newGameText"));
            }
        }

        [Fact]
        public void TheSettingsToggleWithTheirTextsAndOpenTheirScenes()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnConfigButtonClick", "click Config/OnSoundToggleButtonClick", "click Config/OnCameraToggleButtonClick", "click Config/OnCreditsButtonClick");
                // Each toggle flips once from its default: sound goes off, and the camera goes to
                // 3D with Orthographic saved as 0.
                Assert.Equal(("OFF", "3D", 0), (run.Text("Config/soundText"), run.Text("Config/cameraModeText"), UnityEngine.PlayerPrefs.GetInt("Orthographic")));
                UnityEngine.CanvasGroup credits = Host.Shell.Find("Config/creditsPanel").GetComponent<UnityEngine.CanvasGroup>();
                Assert.Equal(1f, credits.alpha);
                run.Do("click Config/creditsPanel/CloseCreditsPanel");
                Assert.Equal(0f, credits.alpha);
                // With the config panel closed, clicking its data center button is reported as not
                // shown. Once the panel is reopened, the same click loads DataCenterScene.
                Assert.Contains("is not shown", run.Do("click Config/OnCloseButtonClick", "click Config/OnDataCenterButtonClick"));
                run.Do("click TitlePanel/OnConfigButtonClick", "click Config/OnDataCenterButtonClick", "wait 0.1");
                Assert.Equal("DataCenterScene", Scenes());
            }
        }
    }
}
