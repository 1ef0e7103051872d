/*
 * Drives the game through GameRun's scripted commands to check the NPCs a new miner meets after
 * being skipped to home. Each test enters a scene, clicks an NPC, reads the dialog or quest panel,
 * then accepts or cancels. Between clicks it sets coin, hp, item amounts or PlayerPrefs directly
 * so that a chosen branch runs. Texts are compared against DataManager translations, so the checks
 * hold in whatever language is active. Each test also checks that the run's log held no exception.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    // The NPCs, their dialogs, quests, factories and missions, reached from a new game skipped to home.
    public class NpcTests
    {
        /// <summary>
        /// Starts a new miner skipped to home. A null place stays there; any other place is loaded
        /// through SceneController and given three seconds. The caller owns the returned run and
        /// disposes it.
        /// </summary>
        static GameRun Enter(string place)
        {
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            if (place != null)
            {
                run.Do("tap SceneController.LoadScene " + place, "wait 3");
            }
            return run;
        }

        /// <summary>
        /// Read afresh on every access, so assignments through it change the running game's save
        /// data.
        /// </summary>
        static PlayerData Player
        {
            get { return DataManager.Instance.playerData; }
        }

        /// <summary>
        /// Translates in the language active at the call, which is what the panels show.
        /// </summary>
        static string T(string key)
        {
            return DataManager.Instance.GetTranslation(key);
        }

        // Walks to the NPC, then shows the dialog's text.
        static string Talk(GameRun run, string npc)
        {
            // The six-second wait lets the player walk to the NPC before the dialog text is read.
            run.Do("click " + npc, "wait 6");
            return run.Text("DialogPanel/messageText");
        }

        // Whether the game's floating messages showed the translation of the key.
        static bool Said(GameRun run, string key)
        {
            run.Do("wait 1");
            // GetComponentsInChildren skips inactive objects, so only message texts still active
            // after the one-second wait are compared.
            return Shell.Find("Canvas/MessageHolder").GetComponentsInChildren<Text>().Any(t => t.text == T(key));
        }

        [Fact]
        public void ATapWalksToTheNpcWhoseTalkAnimationAndDialogRun()
        {
            using (GameRun run = Enter("CentralAsia"))
            {
                // Clicking an NPC should show its name in the TextManager bubble at full opacity
                // and trigger the player's ActionNormal animation. Tapping the box then fades the
                // bubble to zero.
                run.Do("click Villager", "wait 6");
                Assert.Equal((T("NpcVillager"), 1f), (run.Text("TextManager/messageText"), Shell.Find("TextManager").GetComponent<CanvasGroup>().alpha));
                Assert.Contains("ActionNormal", GameManager.Instance.player.animator.triggers);
                run.Do("click TextManager/TextBox");
                Assert.Equal(0f, Shell.Find("TextManager").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(T("NpcCentralCommunityExplain"), Talk(run, "Community"));
                // Accepting the community dialog is expected to leave an open-url line in the
                // output of the run's Do.
                Assert.Contains("[open url] https://www.facebook.com/groups/examplecommunity/", run.Do("click DialogPanel/AcceptButton"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheCityDialogsHealForCoinRewardTheTelevisionGiveTheDroneAndTimeTheMiniGames()
        {
            using (GameRun run = Enter("CentralAsia"))
            {
                // A new player's coins are too few, so the emergency center refuses with
                // NotEnoughCoin.
                run.Do("click EmergencyCenter");
                Assert.True(Said(run, "NotEnoughCoin"));
                (Player.coin, Player.hp) = (1000, 10);
                run.Do("click EmergencyCenter");
                Assert.Equal((500d, 40), (Player.coin, Player.hp));

                Assert.Equal(T("DialogRewardTelevision"), Talk(run, "Television"));
                run.Do("click DialogPanel/AcceptButton", "wait 1");
                Assert.True(Player.coin > 500);
                // A visit one second after collecting shows the cooldown, whose remaining time
                // should start with 49 minutes.
                Assert.StartsWith(T("DialogRewardTelevisionNextTime") + "\n49" + T("Minute"), Talk(run, "Television"));
                run.Do("click DialogPanel/CancelButton");

                // In Korea the developer gives the drone, which is recorded both in minerDroneData
                // and in the MinerDroneOwn pref.
                run.Do("tap SceneController.LoadScene Korea", "wait 3");
                Talk(run, "Developer");
                run.Do("click DialogPanel/AcceptButton");
                Assert.Equal((1, 1), (DataManager.Instance.minerDroneData.hasDrone, PlayerPrefs.GetInt("MinerDroneOwn")));
                Assert.Equal(T("DialogRememberGame"), Talk(run, "GameRemember"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.True(Said(run, "NotEnoughCitCoin"));
                // Stamping GameMath with the current ticks starts its cooldown, and the dialog
                // should then show 9 whole minutes left.
                PlayerPrefs.SetString("GameMath", DateTime.Now.Ticks.ToString());
                Assert.StartsWith(T("DialogMathGameNextTime") + "\n9" + T("Minute"), Talk(run, "GameMath"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.Equal(T("DialogCurlingGame"), Talk(run, "GameCurling"));
                run.Do("click DialogPanel/CancelButton");
                // One CitCoin is enough for the memory game: its scene loads and the coin is
                // spent.
                Item("CitCoin").amount = 1;
                Talk(run, "GameRemember");
                run.Do("click DialogPanel/AcceptButton", "wait 1");
                Assert.True(Loaded("GameRemember"));
                Assert.Equal(0, Item("CitCoin").amount);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheKingdomsSwindlerRefusesTooLittleCoinAndTheDonatorTakesHisAndTheBacterialScientistNeedsTheTech()
        {
            using (GameRun run = Enter("Kingdom"))
            {
                Assert.Equal(T("NpcEnglandSwindlerSpeech"), Talk(run, "EnglandSwindler"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.True(Said(run, "NotEnoughCoin"));
                // The donator is expected to take 10000 of these 12000 coins, leaving 2000.
                Player.coin = 12000;
                Assert.Equal(T("DialogMessageDonator"), Talk(run, "Donator"));
                run.Do("click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal(2000d, Player.coin);
                run.Do("tap SceneController.LoadScene MarsSectorI", "wait 3");
                Assert.Equal(T("BacterialExtractTechRequired"), Talk(run, "BacterialScientist"));
                Item("BacterialExtractTech").amount = 1;
                Assert.Equal(T("BacterialExtractStart"), Talk(run, "BacterialScientist"));
                run.Do("click DialogPanel/AcceptButton", "wait 3");
                Assert.True(GameManager.Instance.craftPanelObject.activeSelf);
                Assert.Equal(Gate.MARS_SECTOR_I, DataManager.Instance.craftCity);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheHomesBedHealsAndTheHudsExitDialogCancelledStaysInTheGame()
        {
            using (GameRun run = Enter(null))
            {
                // Sleeping should refill hp from 10 up to tMaxHp.
                Player.hp = 10;
                Assert.Equal(T("DialogSleepInHome"), Talk(run, "Bed"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.Equal(Player.tMaxHp, Player.hp);
                // Cancelling the HUD's exit dialog must keep GameScene loaded.
                run.Do("click HudManager/menuGroup/bottomHudGroup/OnExitGameButtonClick", "click DialogPanel/CancelButton", "wait 1");
                Assert.True(Loaded("GameScene"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheTutorialHelpersGiveThePickaxAndStickThenOpenTheBagAndTheStats()
        {
            using (var run = new GameRun())
            {
                // A fresh game starts in the tutorial, and seven Next clicks page through its
                // intro panel.
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
                for (int i = 0; i < 7; i++)
                {
                    run.Do("click Tutorial/introPanel/NextButton");
                }
                // Both tools are zeroed so that the final check can see each helper gave exactly
                // one.
                Item("WoodPickax").amount = 0;
                Item("WoodStick").amount = 0;
                Assert.Equal(T("TutorialDialogGiveTool"), Talk(run, "TutorialNpcTool"));
                run.Do("click DialogPanel/AcceptButton");
                // Once the tool is given, the same NPC switches to its equip dialog, and accepting
                // that opens the bag.
                Assert.Equal(T("TutorialDialogEquipTool"), Talk(run, "TutorialNpcTool"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.True(GameManager.Instance.bagPanelObject.activeInHierarchy);
                run.Do("click BagPanel/BackButton");
                Assert.Equal(T("TutorialDialogGiveSword"), Talk(run, "TutorialNpcSword"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.Equal((1, 1), (Item("WoodPickax").amount, Item("WoodStick").amount));
                Assert.Equal(T("TutorialNpcAutoHealingText"), Talk(run, "TutorialNpcAutoHeal"));
                run.Do("click DialogPanel/CancelButton");
                Assert.Equal(T("TutorialNpcLevelUpText"), Talk(run, "TutorialNpcLevelUp"));
                run.Do("click DialogPanel/AcceptButton");
                Assert.True(GameManager.Instance.statPanelObject.activeInHierarchy);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void AQuestIsRefusedWhileUnmetThenGivesItsRewardsOnceAndStaysDone()
        {
            using (GameRun run = Enter("CentralAsia"))
            {
                // With 19 coal, one short of the quest's need, the accept button stays hidden. At
                // 20 it appears.
                Item("Coal").amount = 19;
                run.Do("click CentralAsiaHaystack", "wait 6");
                Assert.False(Shell.Find("QuestPanel/acceptButton").activeSelf);
                Item("Coal").amount = 20;
                run.Do("click QuestPanel/BackButton", "click CentralAsiaHaystack", "wait 6", "click QuestPanel/acceptButton");
                // Accepting should spend all 20 coal and give 500 coins (the new player had none)
                // and one iron pickax. It also sets the quest's PlayerPrefs key to 1.
                Assert.Equal((0, 500d, 1, 1), (Item("Coal").amount, Player.coin, Item("IronPickax").amount, PlayerPrefs.GetInt("CentralAsiaHaystack")));
                // A later visit shows the completion text with no accept button, so the reward can
                // be taken only once.
                run.Do("click CentralAsiaHaystack", "wait 6");
                Assert.Equal(T("CentralAsiaHaystackComplete"), run.Text("QuestPanel/contextText"));
                Assert.False(Shell.Find("QuestPanel/acceptButton").activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void AQuestFactoryProducesOverTimeIsCollectedUpgradedAndReported()
        {
            using (GameRun run = Enter("CentralAsia"))
            {
                Player.coin = 101000;
                // Two rounds of talking to the shepherd and accepting open the coal factory panel.
                run.Do("click CentralAsiaShepherd", "wait 6", "click QuestPanel/acceptButton", "click CentralAsiaShepherd", "wait 6", "click QuestPanel/acceptButton");
                Assert.Equal(("Coal Factory", "Lv.1", "60 s"), (run.Text("FactoryPanel/title"), run.Text("FactoryPanel/levelText"), run.Text("FactoryPanel/productPanel/rateText")));
                // Backdating the factory's tick stamp by 130 seconds, at 60 seconds per unit,
                // gives floor(130 / 60) = 2 units in storage.
                PlayerPrefs.SetString("CoalFactoryTicks", (DateTime.Now.Ticks - TimeSpan.TicksPerSecond * 130).ToString());
                run.Do("click FactoryPanel/storageButton");
                Assert.Equal("2/20", run.Text("FactoryPanel/storagePanel/storageText"));
                run.Do("click FactoryPanel/storagePanel/collectButton");
                Assert.Equal((2, "0/20"), (Item("Coal").amount, run.Text("FactoryPanel/storagePanel/storageText")));
                // The upgrade to level 2 should use up the remaining coins, cut the rate to 55 s
                // and raise the stock cap to 30.
                run.Do("click FactoryPanel/productButton", "click FactoryPanel/productPanel/upgradeButton");
                Assert.Equal((0d, 2, "55 s", "30"), (Player.coin, PlayerPrefs.GetInt("CoalFactoryLevel"), run.Text("FactoryPanel/productPanel/rateText"), run.Text("FactoryPanel/productPanel/stockText")));

                // The factory manager, reached from the miner's PDA, lists the factory with its
                // city and its new level.
                run.Do("click FactoryPanel/BackButton", "click HudManager/menuGroup/normalHudGroup/OnMinerOpenButtonClick", "click GameManager/minerBagPanel/OnFactoryManagerPDAButtonClick");
                Assert.Equal(("Coal Factory (Central Asia)", "Lv.2"), (run.Text("FactoryManagerPanel/scrollViewTransform/0/NameText"), run.Text("FactoryManagerPanel/scrollViewTransform/0/LevelText")));
                // Clicking the FactoryManager NPC loads the same panel as a scene, which shows the
                // emptied storage against the new cap of 30.
                run.Do("click FactoryManagerPanel/BackButton", "click GameManager/minerBagPanel/OnMinerCloseButtonClick", "click FactoryManager", "wait 6");
                Assert.True(Loaded("UIFactoryManagerPanel"));
                Assert.Equal("0/30", run.Text("FactoryManagerPanel/scrollViewTransform/0/StorageText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMissionBoardListsTheQuestsAndFiltersTheDoneOnes()
        {
            using (GameRun run = Enter("CentralAsia"))
            {
                // Marks only the shepherd quest done, then switches the board to its complete
                // filter.
                PlayerPrefs.SetInt("CentralAsiaShepherd", 1);
                run.Do("click MissionBoard", "wait 6", "click MissionPanel/completeButton");
                Transform slots = Shell.Find("MissionPanel/scrollViewTransform").transform;
                // One slot exists per quest row of the first sheet. GetComponentsInChildren skips
                // inactive children, so only the done shepherd quest still shows.
                Assert.Equal(DataManager.Instance.sheetQuest.sheets[0].list.Count, slots.childCount);
                Assert.Equal(new[] { T("CentralAsiaShepherd") }, slots.GetComponentsInChildren<MissionSlot>().Select(s => s.questerText.text).ToArray());
                Assert.Equal(T("Completed"), run.Text("MissionPanel/scrollViewTransform/1/statusText"));
                // Reopened from the HUD, the filter no longer applies and four slots are active.
                run.Do("click MissionPanel/BackButton", "wait 1", "click HudManager/menuGroup/normalHudGroup/OnMissionPanelOpenClick", "wait 1");
                Assert.Equal(4, Shell.Find("MissionPanel/scrollViewTransform").GetComponentsInChildren<MissionSlot>().Length);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheEverydayStatRewardIsOfferedOnlyWhenPaidInTheChosenLanguage()
        {
            // Runs the same start twice, first without and then with the everyday-stat purchase.
            foreach (bool paid in new[] { false, true })
            {
                LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableEverydayStat, paid);
                try
                {
                    using (var run = new GameRun())
                    {
                        // Korean is chosen before starting, so the dialog buttons must carry the
                        // Korean labels.
                        run.Do("click TitlePanel/OnConfigButtonClick", "click Config/OnLanguageButtonClick", "wait 0.1", "click LanguagePanel/OnKoreanButtonClick", "key Escape", "wait 0.1");
                        run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
                        Assert.Equal(("확인", "취소"), (run.Text("DialogPanel/AcceptButton/Label"), run.Text("DialogPanel/CancelButton/Label")));
                        // The reward dialog opens at start only when the product is marked bought.
                        Assert.Equal(paid, DialogPanel.Instance.isOpened);
                        if (paid)
                        {
                            Assert.StartsWith(T("DialogEverydayStatReward") + "\n1 " + T("PassedDays"), run.Text("DialogPanel/messageText"));
                            run.Do("click DialogPanel/AcceptButton");
                            // Accepting should give 20 points and raise potions from the new
                            // player's 9 to 29. It also stamps the last reward time.
                            Assert.Equal((20, 29), (Player.remainPoints, Player.remainPotion));
                            Assert.NotEqual("0", PlayerPrefs.GetString("EverydayStatLastRewardTime"));
                        }
                        Assert.DoesNotContain("[exception]", run.Log);
                    }
                }
                finally
                {
                    // Clears the purchase flag even when an assertion fails, so later tests start
                    // unbought.
                    LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableEverydayStat, false);
                }
            }
        }
    }
}
