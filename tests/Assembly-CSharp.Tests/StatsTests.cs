/*
 * Drives a fresh miner game through GameRun command strings and checks the player's stats in
 * PlayerData, the texts panels show and the values saved in PlayerPrefs. Each test builds its own
 * run from NewMiner, which clicks the miner button on the title and waits three seconds, and
 * disposes the run at the end of its using block. Some tests set hp, potions or coin directly on
 * the shared DataManager player data before sending commands, so their starting numbers come from
 * those assignments rather than from play. Every test ends by checking that the run's log holds no
 * "[exception]" entry.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class StatsTests
    {
        /// <summary>
        /// The singleton is read on each access, so this always reflects the current run's player
        /// data rather than a reference captured earlier.
        /// </summary>
        static PlayerData Player
        {
            get { return DataManager.Instance.playerData; }
        }

        static GameRun NewMiner()
        {
            var run = new GameRun();
            run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
            return run;
        }

        /// <summary>
        /// A path that finds nothing counts as inactive, and activeInHierarchy is also false when
        /// any parent object is switched off.
        /// </summary>
        static bool Active(string path)
        {
            GameObject go = Shell.Find(path);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void ExpRaisesTheLevelWithPointsAndFullHpAndTheFlagOpensTheLevelUpPanel()
        {
            using (GameRun run = NewMiner())
            {
                // Starting below full shows that the level-up refills hp: the assert expects 100,
                // not 40.
                Player.hp = 40;
                run.Do("tap GameManager.GainCoinExp 100 60", "wait 0.2");
                // Level two, three unspent points and hp back at the full 100.
                Assert.Equal((2, 3, 100), (Player.level, Player.remainPoints, Player.hp));
                Assert.Equal("10/100", run.Text("HudManager/expText"));
                // One point on strength and one on hp leave one point; the panel then shows
                // strength 5 and hp 110.
                run.Do("click HudManager/levelUpFlag", "click LevelUpPanel/strengthButton", "click LevelUpPanel/hpButton");
                Assert.Equal(1f, Shell.Find("LevelUpPanel").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(("5", "110", "1"), (run.Text("LevelUpPanel/strengthText"), run.Text("LevelUpPanel/hpText"), run.Text("LevelUpPanel/remainPointText")));
                // The second luck click comes with no points left, so remainPoints stays at 0
                // rather than going below it, and the level-up flag hides once nothing is left to
                // spend.
                run.Do("click LevelUpPanel/luckButton", "click LevelUpPanel/luckButton");
                Assert.Equal(("5%", 0), (run.Text("LevelUpPanel/luckText"), Player.remainPoints));
                Assert.False(Active("HudManager/levelUpFlag"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheStatSliderMovesPointsIntoTheStatOnConfirmAndLeavesThemOnCancel()
        {
            using (GameRun run = NewMiner())
            {
                const string slider = "StatPanel/quickSliderObject/sliderStatPanel/";
                // GainExp 60 gives the level-up whose points are spent below; the stat panel is
                // opened through the bag menu commands from BagTests.
                run.Do("tap GameManager.GainExp 60", BagTests.OpenMenu, BagTests.Menu + "OnStatButtonClick");
                // Two increases move strength from 4 to 6 on the slider only; nothing is committed
                // until confirm.
                run.Do("click StatPanel/strengthButton", "click " + slider + "IncreaseButton", "click " + slider + "IncreaseButton");
                Assert.Equal("6", run.Text(slider + "currentStatText"));
                run.Do("click " + slider + "confirmButton");
                // Confirm commits in both places: the shown points drop from 3 to 1 and the new
                // strength is saved under the Strength key.
                Assert.Equal(("6", "1", 6), (run.Text("StatPanel/strengthText"), run.Text("StatPanel/remainStatPointText"), PlayerPrefs.GetInt("Strength")));
                // Cancel drops the pending increase: health stays 100, points stay 1 and the
                // slider closes.
                run.Do("click StatPanel/healthButton", "click " + slider + "IncreaseButton", "click " + slider + "CancelButton");
                Assert.Equal(("100", "1", false), (run.Text("StatPanel/healthText"), run.Text("StatPanel/remainStatPointText"), Active(slider)));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ResettingStatsReturnsThePointsThenMakesThePlayerWaitAndThePackageStaysUnpaid()
        {
            using (GameRun run = NewMiner())
            {
                // Spends two of the three level-up points, making strength 5 and maxHp 110, so the
                // reset has something to give back.
                run.Do("tap GameManager.GainExp 60", "click HudManager/levelUpFlag", "click LevelUpPanel/strengthButton", "click LevelUpPanel/hpButton");
                // The reset panel is reached through a dialog shown by its key, and its intro is
                // accepted before the confirmation dialog appears.
                run.Do("tap DialogPanel.ShowDialog RESET_STAT_DEVELOPER", "click DialogPanel/AcceptButton", "wait 1", "click ResetStatPanel/introPanel/AcceptButton");
                // The confirmation dialog is answered five times before the stats are read.
                for (int i = 0; i < 5; i++)
                {
                    run.Do("click ResetStatPanel/dialogPanel/YesButton");
                }
                // Back to strength 4, maxHp 100 and all 3 points, so the level-up flag shows
                // again.
                Assert.Equal((4, 100, 3), (Player.strength, Player.maxHp, Player.remainPoints));
                Assert.True(Active("HudManager/levelUpFlag"));
                run.Do("click ResetStatPanel/resultPanel/CompleteButton");
                // A countdown starting at 29d 23h means a wait of about thirty days begins as soon
                // as the reset completes.
                Assert.StartsWith("You can reset your stats again in\n29d 23h", run.Text("ResetStatPanel/homeworkPanel/nextAvaliableText"));
                // Opening the reset again during the wait lands on the homework panel and skips
                // the intro.
                run.Do("click ResetStatPanel/homeworkPanel/BackButton", "wait 1", "tap DialogPanel.ShowDialog RESET_STAT_DEVELOPER", "click DialogPanel/AcceptButton", "wait 1");
                Assert.True(Active("ResetStatPanel/homeworkPanel"));
                Assert.False(Active("ResetStatPanel/introPanel"));

                // Without the package, the unlimited revival button only shows a message and its
                // panel stays shut.
                run.Do("click ResetStatPanel/homeworkPanel/BackButton", "wait 1", BagTests.OpenMenu, BagTests.Menu + "OnUnlimitedRevivalButtonClick");
                Assert.Equal("This needs the unlimited revival package.", run.Text("DialogPanel/messageText"));
                Assert.False(GameManager.Instance.unlimitedRevivalPanel.activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ChangingCharacterSwitchesThePlayerTypeReturnsToTheTitleAndThenMakesThePlayerWait()
        {
            using (GameRun run = NewMiner())
            {
                // The character reset panel is loaded as a scene by name and, like the stat reset,
                // confirmed five times.
                run.Do("tap PanelController.LoadScene UIResetCharacterPanel", "wait 1", "click ResetCharacterPanel/introPanel/AcceptButton");
                for (int i = 0; i < 5; i++)
                {
                    run.Do("click ResetCharacterPanel/dialogPanel/YesButton");
                }
                // The current character's button is disabled, so the miner cannot be picked again.
                Assert.False(Shell.Find("ResetCharacterPanel/selectorPanel/minerButton").GetComponent<UnityEngine.UI.Button>().interactable);
                run.Do("click ResetCharacterPanel/selectorPanel/sniperButton", "click ResetCharacterPanel/dialogPanel/YesButton", "click ResetCharacterPanel/resultPanel/CompleteButton", "wait 1");
                // Completing returns to the main scene with SNIPER saved under CharacterType.
                Assert.Equal(("MainScene", (int)PlayerType.SNIPER), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("CharacterType")));
                // Continuing from the title loads the saved sniper; reopening the panel then shows
                // the homework panel for the wait.
                run.Do("click TitlePanel/continueButton", "wait 3", "tap PanelController.LoadScene UIResetCharacterPanel", "wait 1");
                Assert.Equal(PlayerType.SNIPER, Player.characterType);
                Assert.True(Active("ResetCharacterPanel/homeworkPanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void PotionsFromTheHudAndTheWorldHealAndAVideoRefillsThem()
        {
            using (GameRun run = NewMiner())
            {
                // At 20 of 100, one potion gives 70/100, a heal of 50, and the count shown drops
                // to 8.
                Player.hp = 20;
                run.Do("click HudManager/OnTakePotionButtonClick", "wait 0.2");
                Assert.Equal(("70/100", "8"), (run.Text("HudManager/hpText"), run.Text("HudManager/remainPotionText")));
                Player.hp = 20;
                // A potion dropped at the player's own position gets picked up: hp rises by the
                // same 50 and no HealthPotion object remains.
                GameManager.Instance.DropHealthPotion(null, GameManager.Instance.player.transform.position);
                run.Do("wait 0.2");
                Assert.Equal("70/100", run.Text("HudManager/hpText"));
                Assert.Null(Object.FindObjectOfType<HealthPotion>());
                // With none left the button asks through a dialog; accepting refills to 9 both on
                // screen and under the PlayerPotion key.
                Player.remainPotion = 0;
                run.Do("click HudManager/OnTakePotionButtonClick", "click DialogPanel/AcceptButton", "wait 0.2");
                Assert.Equal(("9", 9), (run.Text("HudManager/remainPotionText"), PlayerPrefs.GetInt("PlayerPotion")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheHudsMenuButtonFoldsItsGroupsAndItsAutoHealingSwitchHealsOverTimeUntilTheMenuIsDisabled()
        {
            using (GameRun run = NewMiner())
            {
                Player.hp = 50;
                // Toggling folds the normal hud group away; the auto-healing switch then raises hp
                // above 50 within three seconds.
                run.Do("click HudManager/menuGroup/toggleMenuButton", "click HudManager/menuGroup/autoHealingImage", "wait 3");
                Assert.True(Player.hp > 50 && !Active("HudManager/menuGroup/normalHudGroup"));
                // Disabling the menu stops the healing: hp read here must not change over the next
                // three seconds, AdmobBanner reads 0 and the menu group is hidden.
                run.Do("tap HudManager.OnDisableToggleMenu");
                int hp = Player.hp;
                run.Do("wait 3");
                Assert.Equal((hp, 0, false), (Player.hp, PlayerPrefs.GetInt("AdmobBanner"), Active("HudManager/menuGroup")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void DeathOpensTheRevivalPanelWhoseAdRevivesAndWhoseHomeCostsCoins()
        {
            using (GameRun run = NewMiner())
            {
                // 1000 coins give the home button something to charge.
                run.Do("tap GameManager.GainCoin 1000", "wait 3");
                // 10000 damage is far beyond the 100 hp, so hp reaches 0 and the revival panel is
                // open after the wait.
                UnityEngine.EngineLoop.Frame(() => GameManager.Instance.player.TakeDamage(10000, Vector3.zero));
                run.Do("wait 3.5");
                Assert.Equal((0, true), (Player.hp, Active("RevivalPanel/revivalPanel")));
                // The ad revives at the full 100 hp and closes the panel.
                run.Do("click RevivalPanel/revivalPanel/AdButton");
                Assert.Equal((100, false), (Player.hp, GameManager.Instance.revivalPanelObject.activeSelf));
                // After a second game over, going home costs 50 coins, 1000 down to 950, and
                // MyHome is loaded as the second scene next to GameScene.
                run.Do("tap GameManager.GameOver", "click RevivalPanel/revivalPanel/HomeButton", "wait 3");
                Assert.Equal((950.0, "GameScene MyHome"), (Player.coin, SceneManager.GetSceneAt(0).name + " " + SceneManager.GetSceneAt(1).name));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheCriticalPanelPaysCoinsWhenTheBarEmptiesInTime()
        {
            using (GameRun run = NewMiner())
            {
                // Ten hits and a 0.3 second wait empty the bar in time, paying at least 10 coins
                // and fading the panel to alpha 0.
                run.Do("tap CriticalPanel.ActivateCriticalPanel true");
                for (int i = 0; i < 10; i++)
                {
                    run.Do("click CriticalPanel/HitButton");
                }
                run.Do("wait 0.3");
                Assert.True(Player.coin >= 10);
                Assert.Equal(0f, Shell.Find("CriticalPanel").GetComponent<CanvasGroup>().alpha);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
