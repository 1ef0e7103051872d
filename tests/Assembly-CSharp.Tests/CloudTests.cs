/*
 * Drives whole game runs through scripted clicks, waits and taps to check the cloud data center. A
 * game started in one run is uploaded, then downloaded into a run with a fresh prefs file and
 * continued there. An empty cloud save is shown as empty and then overwritten, and the JSON test
 * panel gives back a value it serialized. Runs that share a prefs path are used one after another,
 * so each later run starts from what the earlier one left.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class CloudTests
    {
        /// <summary>
        /// Opens the data center from the title screen's config; the short wait lets the panel
        /// appear before the next command looks it up.
        /// </summary>
        static readonly string[] DataCenter = { "click TitlePanel/OnConfigButtonClick", "click Config/OnDataCenterButtonClick", "wait 0.1" };

        [Fact]
        public void AnUploadedGameDownloadsOnAnotherDeviceAndContinuesThere()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            using (var run = new GameRun(Path.Combine(folder, "first.json")))
            {
                run.Do("click TitlePanel/OnSniperButtonClick", "wait 3");
            }
            // Reopening the same prefs file means the upload carries the Sniper game started
            // above, hence level 1 and Sniper on the server.
            using (var run = new GameRun(Path.Combine(folder, "first.json")))
            {
                run.Do(DataCenter);
                run.Do("click DataCenterPanel/uploadButtonObj", "click DataCenterPanel/alertPanel/OnDialogAcceptButtonClick");
                Assert.Equal(("1", "Sniper"), (run.Text("DataCenterPanel/serverLevelText"), run.Text("DataCenterPanel/serverJobText")));
            }
            // A different prefs file stands for another device with nothing local, so the job
            // shown can only come from the download.
            using (var run = new GameRun(Path.Combine(folder, "second.json")))
            {
                run.Do(DataCenter);
                run.Do("click DataCenterPanel/downloadButtonObj", "click DataCenterPanel/alertPanel/OnDialogAcceptButtonClick");
                Assert.Equal("Sniper", run.Text("DataCenterPanel/localJobText"));
                run.Do("click DataCenterPanel/OnExitCloudPanelButtonClick", "wait 0.1", "click TitlePanel/continueButton", "wait 3", "tap DialogPanel.ShowDialog GAME_MATH");
                Assert.Equal(PlayerType.SNIPER, DataManager.Instance.playerData.characterType);
                Assert.Equal("GameScene", SceneManager.GetSceneAt(0).name);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void AnEmptyCloudSaveShowsAnEmptyServerAndLetsTheGameBeUploaded()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            using (var run = new GameRun(Path.Combine(folder, "prefs.json")))
            {
                run.Do("click TitlePanel/OnSniperButtonClick", "wait 3");
            }
            // A zero-byte cloud save is placed beside the prefs file; the data center must report
            // it as Empty and still accept an upload over it.
            Directory.CreateDirectory(Path.Combine(folder, "GooglePlayGames", "SavedGames"));
            File.WriteAllBytes(Path.Combine(folder, "GooglePlayGames", "SavedGames", "Player1.bin"), new byte[0]);
            using (var run = new GameRun(Path.Combine(folder, "prefs.json")))
            {
                run.Do(DataCenter);
                Assert.Equal("Empty", run.Text("DataCenterPanel/serverJobText"));
                run.Do("click DataCenterPanel/uploadButtonObj", "click DataCenterPanel/alertPanel/OnDialogAcceptButtonClick");
                Assert.Equal("Sniper", run.Text("DataCenterPanel/serverJobText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheJsonRoundTripOfCloudDataGivesBackWhatItWrote()
        {
            using (var run = new GameRun())
            {
                run.Do(DataCenter);
                // The value is serialized by the test button, wiped to 0, then written back by the
                // make button, so 1234 can only return through the JSON.
                PlayerPrefs.SetString("Money", "1234");
                run.Do("click TestJson/OnTestButtonClick");
                PlayerPrefs.SetString("Money", "0");
                run.Do("click TestJson/OnMakeButtonClick");
                Assert.Equal("1234", PlayerPrefs.GetString("Money"));
                Assert.Contains("\"Money\":1234", run.Text("TestJson/messageText"));
            }
        }
    }
}
