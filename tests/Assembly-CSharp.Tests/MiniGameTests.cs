/*
 * Plays each mini game through GameRun commands and checks its entry cost, its reward and the
 * scenes left loaded afterwards. NewGame starts a game still in the tutorial with a set number of
 * CitCoins. Right judges a math question. Watch and Play replay the light-sequence games by
 * reading the shell's show output together with the digit code text. Scenes joins the loaded scene
 * names in load order, so "GameScene Tutorial" pins both which scenes are loaded and their order.
 */
using System;
using System.Collections.Generic;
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
            run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
            DataManager.Instance.GetItemData("CitCoin").amount = citCoins;
            return run;
        }

        // What the quiz shows is right: "a X b = c", "a + b = c", "a - b = c" or "a ÷ b = c".
        static bool Right(string question)
        {
            // Tokens at even positions are the numbers and the token at index 1 is the operator;
            // for "12 ÷ 4 = 3", n is 12, 4, 3.
            int[] n = question.Split(' ').Where((s, i) => i % 2 == 0).Select(int.Parse).ToArray();
            switch (question.Split(' ')[1])
            {
                case "X": return n[0] * n[1] == n[2];
                case "+": return n[0] + n[1] == n[2];
                case "-": return n[0] - n[1] == n[2];
                // Division is checked by multiplying back, so "12 ÷ 4 = 3" is right because 12
                // equals 4 * 3.
                default: return n[0] == n[1] * n[2];
            }
        }

        // The blocks of the game in the order they light up, as a player watches them: `show` prints each block's last
        // trigger and the code gains a blank for each light; a light that lights no new block lit the one before.
        static List<string> Watch(GameRun run, string game, int lights)
        {
            var order = new List<string>();
            string[] lit = { };
            while (order.Count < lights)
            {
                // Every 0.1 seconds the block holder is printed; the lines ending "(Light On)" are
                // the lit blocks, and the first word of each line is the block's name.
                string[] now = run.Do("wait 0.1", "show " + game + "/gamePanel/blockHolder").Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith("(Light On)")).Select(l => l.Split(' ')[0]).ToArray();
                // Each light adds an underscore to the digit code, so more underscores than
                // recorded blocks means a light not yet counted.
                if (run.Text(game + "/gamePanel/digitCodeText").Count(c => c == '_') > order.Count)
                {
                    // With lit {A} and now {A, B}, B is added; with lit {A} and now {A}, Except
                    // gives nothing, so A is repeated.
                    order.Add(now.Except(lit).DefaultIfEmpty(order.LastOrDefault()).First());
                    // lit is replaced only when a light is counted, so each comparison is against
                    // the blocks seen at the previous counted light.
                    lit = now;
                }
            }
            return order;
        }

        // The stages given passed by clicking back the blocks lit, one light in the first and two in the second; then the
        // next stage's time runs out.
        static void Play(GameRun run, string game, int stages)
        {
            // Stage n watches n lights before clicking them back in the same order.
            for (int stage = 1; stage <= stages; stage++)
            {
                List<string> order = Watch(run, game, stage);
                run.Do("wait 0.4");
                run.Do(order.Select(block => "click " + game + "/gamePanel/blockHolder/" + block).ToArray());
            }
            run.Do("wait 12");
        }

        [Fact]
        public void TheMathQuizCostsACitCoinPaysForRightAnswersThenWaitsTenMinutes()
        {
            using (GameRun run = NewGame(0))
            {
                // With no CitCoin, accepting the dialog leaves only GameScene and Tutorial loaded.
                run.Do("tap DialogPanel.ShowDialog GAME_MATH", "click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal("GameScene Tutorial", Scenes());
                DataManager.Instance.GetItemData("CitCoin").amount = 1;
                run.Do("tap DialogPanel.ShowDialog GAME_MATH", "click DialogPanel/AcceptButton", "wait 1", "click GameMath/introPanel/OnStartGameButtonClick");
                for (int i = 0; i < 4; i++)
                {
                    // For the first three questions the answer matches Right, and on the fourth
                    // the comparison with false flips it; so three answers are right and the last
                    // one is wrong.
                    bool right = Right(run.Text("GameMath/gamePanel/questionText")) == (i < 3);
                    run.Do("click GameMath/gamePanel/" + (right ? "OnCorrectButtonClick" : "OnWrongButtonClick"));
                }
                // Three right answers pay $90.
                Assert.Equal("$90", run.Text("GameMath/rewardPanel/rewardText"));
                run.Do("click GameMath/rewardPanel/OnRewardButtonClick", "wait 1", "tap DialogPanel.ShowDialog GAME_MATH");
                // Reopening at once loads nothing; the coin reads 90 and the single CitCoin is
                // spent.
                Assert.Equal(("GameScene Tutorial", "90", 0), (Scenes(), run.Text("HudManager/coinText"), DataManager.Instance.GetItemData("CitCoin").amount));
                // The wait is ten minutes, so just after the game the remaining time reads 9m.
                Assert.StartsWith("The math game opens again in\n9m", run.Text("DialogPanel/messageText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMemoryGameOfItsNpcInKoreaPaysForEachStageClickedBackUntilTheTimeRunsOut()
        {
            using (var run = new GameRun())
            {
                run.Do(NewMinerAtHome);
                // Level 3 and one CitCoin are set before travelling to Korea, whose NPC starts the
                // game.
                DataManager.Instance.playerData.level = 3;
                DataManager.Instance.GetItemData("CitCoin").amount = 1;
                run.Do("click HudManager/worldmapButton", "click Canvas/worldMapPanel/scrollRect/Korea", "wait 3", "click GameRemember", "wait 8", "click DialogPanel/AcceptButton", "wait 1");
                run.Do("click GameRemember/introPanel/OnStartGameButtonClick");
                Play(run, "GameRemember", 2);
                // Two stages pay $3,600.
                Assert.Equal("$3,600", run.Text("GameRemember/rewardPanel/rewardText"));
                run.Do("click GameRemember/rewardPanel/OnRewardPanelCloseButtonClick", "wait 1");
                Assert.Equal(("GameScene Korea", "3,600", 0), (Scenes(), run.Text("HudManager/coinText"), DataManager.Instance.GetItemData("CitCoin").amount));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheWaterGameCosts5000CoinsPaysForItsStagesAndItsIntroLeadsOut()
        {
            using (GameRun run = NewGame())
            {
                // The first start is clicked with no coin, and the intro panel stays open.
                run.Do("load GameWater", "wait 3", "click GameWater/introPanel/OnStartGameButtonClick");
                Assert.True(Shell.Find("GameWater/introPanel").activeSelf);
                DataManager.Instance.playerData.coin = 5000;
                run.Do("click GameWater/introPanel/OnStartGameButtonClick");
                Play(run, "GameWater", 1);
                Assert.Equal("$2,000", run.Text("GameWater/rewardPanel/rewardText"));
                run.Do("click GameWater/rewardPanel/OnRewardPanelCloseButtonClick", "wait 1");
                // The 5000 coin goes on the entry and the stage pays 2000, so 2,000 is shown.
                Assert.Equal("2,000", run.Text("HudManager/coinText"));
                // After HideRememberGame, clicking the intro's start button prints "is not shown".
                run.Do("click GameWater/introPanel/HideRememberGame");
                Assert.Contains("is not shown", run.Do("click GameWater/introPanel/OnStartGameButtonClick"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ACurlingStoneThrownSlidesAndStopsThenTheGameUnloads()
        {
            using (GameRun run = NewGame())
            {
                // Space throws the stone, and ten seconds let it slide.
                run.Do("tap DialogPanel.ShowDialog GAME_CURLING", "click DialogPanel/AcceptButton", "wait 1", "click GameCurling/OnStartGameButtonClick", "key Space", "wait 10");
                Transform stone = Shell.Find("CurlingStone").transform;
                float z = stone.position.z;
                run.Do("wait 2");
                Assert.InRange(z, 15f, 25f);
                // z is read again two seconds later and compared to one decimal place, so the
                // stone has stopped between 15 and 25.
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
                // While the sniper game runs, it is the only loaded scene.
                Assert.Equal("GameSniper", Scenes());
                // After one shot the game is left alone for ten seconds, and the reward panel then
                // shows $1000.
                run.Do("click GameSniper/gamePanel/OnSinperButtonClick", "wait 10");
                Assert.Equal("$1000", run.Text("GameSniper/rewardPanel/rewardText"));
                run.Do("click GameSniper/rewardPanel/OnRewardButtonClick", "wait 3");
                Assert.Equal(("GameScene Tutorial", "1,000"), (Scenes(), run.Text("HudManager/coinText")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        // The player shoots each monster that comes within 10 and mines each obstacle that comes within 4, for 15 seconds:
        // the first obstacle reaches him while the second comes behind it.
        [Fact]
        public void TheSniperMinesAnObstacleThatReachesHimWhileANewerOneComesBehindIt()
        {
            using (GameRun run = NewGame())
            {
                run.Do("tap DialogPanel.ShowDialog GAME_SNIPER", "click DialogPanel/AcceptButton", "wait 2", "click GameSniper/introPanel/OnStartGameButtonClick");
                // 150 steps of 0.1 seconds make the 15 seconds.
                for (int i = 0; i < 150; i++)
                {
                    // Children of monsterHolder with z above -10 count as near; obstacles are
                    // mined only once past -4.
                    Transform[] near = Shell.Find("SniperManager/monsterHolder").transform.Cast<Transform>().Where(t => t.position.z > -10f).ToArray();
                    if (near.Any(t => t.name.StartsWith("Monster")))
                    {
                        run.Do("click GameSniper/gamePanel/OnSinperButtonClick");
                    }
                    if (near.Any(t => t.name.StartsWith("Obstacle") && t.position.z > -4f))
                    {
                        run.Do("click GameSniper/gamePanel/OnMiningButtonClick");
                    }
                    run.Do("wait 0.1");
                }
                // The game panel is still active after 15 seconds, so mining the obstacles kept
                // the game going.
                Assert.True(Shell.Find("GameSniper/gamePanel").activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ThePirateShipSailsToTheGroundTappedWithTheCameraFollowing()
        {
            using (var run = new GameRun())
            {
                // Clicking Ground sends the ship to (0, 0, 10); after five seconds it is there
                // exactly, and the camera's z is within 0.1 of 0.
                run.Do("load GamePirate", "wait 0.1", "click Ground", "wait 5");
                Assert.Equal(new Vector3(0f, 0f, 10f), Shell.Find("PiratePlayer").transform.position);
                Assert.InRange(Shell.Find("Main Camera").transform.position.z, -0.1f, 0.1f);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
