using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class MiniGameTests
    {
        // A new game in the tutorial, with one CitCoin when the entry costs one.
        static GameRun NewGame(int citCoins = 1)
        {
            var run = new GameRun();
            run.Do("tap TitlePanel.OnMinerButtonClick", "wait 3");
            DataManager.Instance.GetItemData("CitCoin").amount = citCoins;
            return run;
        }

        // What the quiz shows is right: "a X b = c", "a + b = c", "a - b = c" or "a ÷ b = c".
        static bool Right(string question)
        {
            int[] n = question.Split(' ').Where((s, i) => i % 2 == 0).Select(int.Parse).ToArray();
            switch (question.Split(' ')[1])
            {
                case "X": return n[0] * n[1] == n[2];
                case "+": return n[0] + n[1] == n[2];
                case "-": return n[0] - n[1] == n[2];
                default: return n[0] == n[1] * n[2];
            }
        }

        // The blocks lit so far, as a player sees them light up.
        static int[] Lit(string holder)
        {
            Transform blocks = Shell.Find(holder).transform;
            return Enumerable.Range(0, blocks.childCount).Where(i => blocks.GetChild(i).GetComponent<Animator>().triggers.Contains("Light On")).ToArray();
        }

        // One stage passed (the block lit), then a tap on a block never lit ends the next stage.
        static void PlayOneStage(GameRun run, string holder, float nextStage)
        {
            run.Do("click " + holder + "/Block" + Lit(holder).Single(), "wait " + nextStage);
            run.Do("click " + holder + "/Block" + Enumerable.Range(0, 9).Except(Lit(holder)).First(), "wait 1.5");
        }

        [Fact]
        public void TheMathQuizCostsACitCoinPaysForRightAnswersThenWaitsTenMinutes()
        {
            using (GameRun run = NewGame(0))
            {
                run.Do("tap DialogPanel.ShowDialog GAME_MATH", "click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal("GameScene Tutorial", Scenes());
                DataManager.Instance.GetItemData("CitCoin").amount = 1;
                run.Do("tap DialogPanel.ShowDialog GAME_MATH", "click DialogPanel/AcceptButton", "wait 1", "click GameMath/introPanel/OnStartGameButtonClick");
                for (int i = 0; i < 4; i++)
                {
                    bool right = Right(run.Text("GameMath/gamePanel/questionText")) == (i < 3);
                    run.Do("click GameMath/gamePanel/" + (right ? "OnCorrectButtonClick" : "OnWrongButtonClick"));
                }
                Assert.Equal("$90", run.Text("GameMath/rewardPanel/rewardText"));
                run.Do("click GameMath/rewardPanel/OnRewardButtonClick", "wait 1", "tap DialogPanel.ShowDialog GAME_MATH");
                Assert.Equal(("GameScene Tutorial", "90", 0), (Scenes(), run.Text("HudManager/coinText"), DataManager.Instance.GetItemData("CitCoin").amount));
                Assert.StartsWith("The math game opens again in\n9m", run.Text("DialogPanel/messageText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMemoryGamePaysForEachStageRepeatedUntilAWrongTap()
        {
            using (GameRun run = NewGame())
            {
                run.Do("tap DialogPanel.ShowDialog GAME_REMEMBER", "click DialogPanel/AcceptButton", "wait 1", "click GameRemember/introPanel/OnStartGameButtonClick", "wait 3");
                Assert.Equal("_", run.Text("GameRemember/gamePanel/digitCodeText"));
                PlayOneStage(run, "GameRemember/gamePanel/blockHolder", 5f);
                Assert.Equal("$1,100", run.Text("GameRemember/rewardPanel/rewardText"));
                run.Do("click GameRemember/rewardPanel/OnRewardPanelCloseButtonClick", "wait 1");
                Assert.Equal(("GameScene Tutorial", "1,100"), (Scenes(), run.Text("HudManager/coinText")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheWaterGameCosts5000CoinsAndItsBlocksReportToIt()
        {
            using (GameRun run = NewGame())
            {
                run.Do("load GameWater", "wait 3", "click GameWater/introPanel/OnStartGameButtonClick");
                Assert.True(Shell.Find("GameWater/introPanel").activeSelf);
                DataManager.Instance.playerData.coin = 5000;
                run.Do("click GameWater/introPanel/OnStartGameButtonClick", "wait 4");
                PlayOneStage(run, "GameWater/gamePanel/blockHolder", 6f);
                Assert.Equal("$2,000", run.Text("GameWater/rewardPanel/rewardText"));
                run.Do("click GameWater/rewardPanel/OnRewardPanelCloseButtonClick", "wait 1");
                Assert.Equal("2,000", run.Text("HudManager/coinText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ACurlingStoneThrownSlidesAndStopsThenTheGameUnloads()
        {
            using (GameRun run = NewGame())
            {
                run.Do("tap DialogPanel.ShowDialog GAME_CURLING", "click DialogPanel/AcceptButton", "wait 1", "click GameCurling/OnStartGameButtonClick", "key Space", "wait 10");
                Transform stone = Shell.Find("CurlingStone").transform;
                float z = stone.position.z;
                run.Do("wait 2");
                Assert.InRange(z, 15f, 25f);
                Assert.Equal(z, stone.position.z, 1);
                run.Do("click GameCurling/CloseGameButtonClick", "wait 1");
                Assert.Equal("GameScene Tutorial", Scenes());
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheSniperShootsAMonsterUntilTheNextReachesHimThenReturnsWithTheReward()
        {
            using (GameRun run = NewGame())
            {
                run.Do("tap DialogPanel.ShowDialog GAME_SNIPER", "click DialogPanel/AcceptButton", "wait 2", "click GameSniper/introPanel/OnStartGameButtonClick", "wait 2");
                Assert.Equal("GameSniper", Scenes());
                run.Do("click GameSniper/gamePanel/OnSinperButtonClick", "wait 10");
                Assert.Equal("$1000", run.Text("GameSniper/rewardPanel/rewardText"));
                run.Do("click GameSniper/rewardPanel/OnRewardButtonClick", "wait 3");
                Assert.Equal(("GameScene Tutorial", "1,000"), (Scenes(), run.Text("HudManager/coinText")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ThePirateShipSailsToTheGroundTappedWithTheCameraFollowing()
        {
            using (var run = new GameRun())
            {
                run.Do("load GamePirate", "wait 0.1", "click Ground", "wait 5");
                Assert.Equal(new Vector3(0f, 0f, 10f), Shell.Find("PiratePlayer").transform.position);
                Assert.InRange(Shell.Find("Main Camera").transform.position.z, -0.1f, 0.1f);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
