/*
 * Plays field scenes through GameRun's typed commands, then checks the player data, the HUD texts
 * and the enemy holder. Each test starts from InCity, which builds a fresh run, skips the tutorial
 * with NewMinerAtHome and loads a city scene; the using block disposes the run at the end. Because
 * GameRun's static helpers are imported with using static, Kill and Count read as plain calls.
 * Player data is written straight into DataManager's singletons before the commands that depend on
 * it, so the game sees those values when the commands run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class FieldTests
    {
        // A new miner, past the tutorial, in the given city.
        static GameRun InCity(string city)
        {
            // Each call gets its own GameRun, and with no path given it keeps its PlayerPrefs in a
            // new temporary directory, so runs don't share saved progress.
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            // The scene is loaded by tapping LoadScene directly instead of going through the world
            // map; the three-second wait lets it load before the caller clicks in it.
            run.Do("tap SceneController.LoadScene " + city, "wait 3");
            return run;
        }

        [Fact]
        public void AFieldsMonstersGoneBringItsBossWhoseFallPaysAndShowsTheClearHudThenTheBossIsRecalledForItsPriceAndEscaped()
        {
            using (GameRun run = InCity("CentralAsia"))
            {
                // player is the live PlayerData instance, so the bossChance written here and the
                // coin read later are the values the game itself uses.
                PlayerData player = DataManager.Instance.playerData;
                // bossChance is raised before the field loads; the assertions below expect the HUD
                // to read 100% and the boss to spawn once the five monsters die.
                player.bossChance = 90;
                run.Do("click Mongolia", "wait 8");
                // Count returns the child count of a holder object, so five enemies and eight
                // minerals are expected in Mongolia.
                Assert.Equal(("Mongolia", 5, 8), (SceneManager.GetActiveScene().name, Count("EnemyHolder"), Count("MineralHolder")));
                Assert.Equal(("5", "8", "100%"), (run.Text("HudManager/remainEnemyText"), run.Text("HudManager/remainMineralText"), run.Text("HudManager/bossChanceText")));
                // Only the trailing unit is checked; the distance number itself is left
                // unasserted.
                Assert.EndsWith("m", run.Text("HudManager/enemyDistanceText"));

                // Killing all five monsters brings the boss, which should be the first child of
                // EnemyHolder and be announced in the head-up message.
                Kill(run, 5);
                Assert.Equal("The boss has appeared!", run.Text("HeadUpMessage/messageText"));
                Assert.Equal("WolfKing(Clone)", GameObject.Find("EnemyHolder").transform.GetChild(0).name);
                // coin is sampled just before the boss dies, so the difference below holds only
                // the boss's payout, between 200 and 499.
                double coin = player.coin;
                Kill(run, 1);
                Assert.InRange(player.coin - coin, 200, 499);
                Assert.True(HudManager.Instance.stageClearHud.activeSelf && HudManager.Instance.stageBossRecall.activeSelf);

                // Accepting this first recall leaves EnemyHolder empty; coin is raised to
                // 1,000,000 only afterwards, and then the second recall spawns the boss.
                run.Do("click HudManager/stageBossRecall", "wait 1");
                Assert.Equal("Call the boss again?\n<color=#ff0000ff>$600,000</color>", run.Text("DialogPanel/messageText"));
                run.Do("click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal(0, Count("EnemyHolder"));
                player.coin = 1000000;
                run.Do("click HudManager/stageBossRecall", "wait 1", "click DialogPanel/AcceptButton", "wait 1");
                // The dialog's price is charged: 1,000,000 minus 600,000 leaves 400,000, and one
                // boss is back in the holder.
                Assert.Equal((1, 400000d), (Count("EnemyHolder"), player.coin));
                // Leaving through the boss-exit HUD and its confirmation removes the recalled boss
                // again.
                run.Do("click HudManager/stageBossExitHud", "wait 1", "click DialogPanel/AcceptButton", "wait 1");
                Assert.Equal(0, Count("EnemyHolder"));
                // These two checks catch failures that the game only logs, as exception or error
                // lines that the engine loop printed into run.Log.
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheMinerHellFightsItsMonstersInTurnWithTheChallengeGearPaysEachStageRetriesAfterDeathAndGivesTheGearBackOnExit()
        {
            using (GameRun run = InCity("Kingdom"))
            {
                // Gate is the path prefix of every panel under the hell gate, so each click and
                // text read below names a child of it.
                const string Gate = "HellGenerator/hellGatePanel/";
                PlayerData data = DataManager.Instance.playerData;
                Player player = GameManager.Instance.player;
                // Level 5 plus one owned IronSword and LeatherArmor, both equipped, give the gear
                // that challenge mode has to take away and later give back.
                data.level = 5;
                DataManager.Instance.GetItemData("IronSword").amount = 1;
                DataManager.Instance.GetItemData("LeatherArmor").amount = 1;
                player.EquipWeapon(DataManager.Instance.GetItemData("IronSword"));
                player.EquipArmor(DataManager.Instance.GetItemData("LeatherArmor"));
                run.Do("click MinerHell", "wait 8", "click HellGate", "wait 5", "click " + Gate + "welcomePanel/OnAcceptButtonClick");
                // The summon panel opens at the first monster, with nothing captured and 16 stages
                // remaining.
                Assert.Equal(("Lv.1 Bat", "0", "16"), (run.Text(Gate + "summonPanel/enemyNameText"), run.Text(Gate + "summonPanel/capturedText"), run.Text(Gate + "summonPanel/remainText")));
                run.Do("click " + Gate + "summonPanel/OnSummonButtonClick", "wait 1");
                // Summoning turns challenge mode on and swaps the gear: the weapon becomes
                // WoodStick and the armor UNDEFINED.
                Assert.Equal(("WoodStick", "UNDEFINED", true), (data.weapon, data.armor, GameManager.Instance.isChallengeMode));

                // Huge hits are dealt until hp reaches zero; the bound of five keeps the loop
                // finite if a hit doesn't lower hp.
                for (int i = 0; i < 5 && data.hp > 0; i++)
                {
                    player.TakeDamage(100000, Vector3.zero);
                }
                run.Do("wait 4");
                // After the death the fight is over: the enemies are gone, hp is back at tMaxHp,
                // and MinerHellStage is still 0, so the stage can be fought again.
                Assert.Equal((0, data.tMaxHp, 0), (Count("EnemyHolder"), data.hp, PlayerPrefs.GetInt("MinerHellStage")));
                // Each pass opens the gate, summons, kills the monster with a tapped TakeDamage
                // and accepts the reward panel, clearing one stage.
                for (int stage = 0; stage < 2; stage++)
                {
                    run.Do("click HellGate", "wait 5", "click " + Gate + "welcomePanel/OnAcceptButtonClick", "click " + Gate + "summonPanel/OnSummonButtonClick", "wait 1", "tap Enemy.TakeDamage 100000", "wait 3");
                    Assert.True(Object.FindObjectOfType<HellGenerator>().rewardPanel.activeSelf);
                    run.Do("click " + Gate + "rewardPanel/OnAcceptRewardButtonClick");
                }
                // Closing the gate again pays no stage twice.
                run.Do("click HellGate", "wait 5", "click " + Gate + "OnCloseButtonClick");
                // Two cleared stages leave MinerHellStage at 2 and the coin at 200,000.
                Assert.Equal((2, 200000d), (PlayerPrefs.GetInt("MinerHellStage"), data.coin));

                // Closing the gate after accepting the welcome panel ends challenge mode and
                // equips the original weapon and armor again.
                run.Do("click HellGate", "wait 5", "click " + Gate + "welcomePanel/OnAcceptButtonClick", "click " + Gate + "OnCloseButtonClick");
                Assert.Equal(("IronSword", "LeatherArmor", false), (data.weapon, data.armor, GameManager.Instance.isChallengeMode));
                // Setting the stage to 16, the count that showed as remaining at the start, makes
                // the summon panel report none left.
                PlayerPrefs.SetInt("MinerHellStage", 16);
                run.Do("click HellGate", "wait 5", "click " + Gate + "welcomePanel/OnAcceptButtonClick");
                Assert.Equal("0", run.Text(Gate + "summonPanel/remainText"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }
    }
}
