using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class CloudTests
    {
        const string DataCenter = "tap TitlePanel.OnConfigButtonClick";

        [Fact]
        public void AnUploadedGameDownloadsOnAnotherDeviceAndContinuesThere()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            using (var run = new GameRun(Path.Combine(folder, "first.json")))
            {
                run.Do("tap TitlePanel.OnSniperButtonClick", "wait 3");
            }
            using (var run = new GameRun(Path.Combine(folder, "first.json")))
            {
                run.Do(DataCenter, "tap Config.OnDataCenterButtonClick", "wait 0.1", "tap DataCenterPanel.OnUploadToServerButtonClick", "tap DataCenterPanel.OnDialogAcceptButtonClick");
                Assert.Equal(("1", "Sniper"), (run.Text("DataCenterPanel/serverLevelText"), run.Text("DataCenterPanel/serverJobText")));
            }
            using (var run = new GameRun(Path.Combine(folder, "second.json")))
            {
                run.Do(DataCenter, "tap Config.OnDataCenterButtonClick", "wait 0.1", "tap DataCenterPanel.OnDownloadToLocalButtonClick", "tap DataCenterPanel.OnDialogAcceptButtonClick");
                Assert.Equal("Sniper", run.Text("DataCenterPanel/localJobText"));
                run.Do("key Escape", "wait 0.1", "tap TitlePanel.OnContinueButtonClick", "wait 3", "tap DialogPanel.ShowDialog GAME_MATH");
                Assert.Equal(PlayerType.SNIPER, DataManager.Instance.playerData.characterType);
                Assert.Equal("GameScene", SceneManager.GetSceneAt(0).name);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheJsonRoundTripOfCloudDataGivesBackWhatItWrote()
        {
            using (var run = new GameRun())
            {
                run.Do(DataCenter, "tap Config.OnDataCenterButtonClick", "wait 0.1");
                PlayerPrefs.SetString("Money", "1234");
                run.Do("tap TestJson.OnTestButtonClick");
                PlayerPrefs.SetString("Money", "0");
                run.Do("tap TestJson.OnMakeButtonClick");
                Assert.Equal("1234", PlayerPrefs.GetString("Money"));
                Assert.Contains("\"Money\":1234", run.Text("TestJson/messageText"));
            }
        }
    }
}
