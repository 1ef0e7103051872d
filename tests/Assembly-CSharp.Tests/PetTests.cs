/*
 * Checks the player's companions on the first floor of the Central Asia mine: the miner drone, the
 * dragon and hired pets, plus the pets' idle exp reward. InMine builds a save in one run and then
 * continues it in a second run on the same PlayerPrefs file. The given ints are set before
 * Continue, so the loaded game reads them. Tests click the nearest mineral or enemy, wait, and
 * check that it was destroyed, that its loot or kill was recorded, and that the player lived.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PetTests
    {
        // A saved miner past the tutorial, continued with the given PlayerPrefs, then on the first floor of the Central Asia mine.
        static GameRun InMine(params (string key, int value)[] saved)
        {
            string prefs;
            using (var first = new GameRun())
            {
                // Only the prefs path of this first run is kept, so the second run continues its
                // save.
                prefs = first.PrefsPath;
                first.Do(GameRun.NewMinerAtHome);
            }
            var run = new GameRun(prefs);
            foreach (var (key, value) in saved)
            {
                // Set before Continue so the loaded game treats them as saved values, such as
                // ownership, level or kill counts.
                PlayerPrefs.SetInt(key, value);
            }
            run.Do("click TitlePanel/continueButton", "wait 3", "tap SceneController.LoadScene CentralAsia", "wait 3");
            // Enters the first floor listed in the mine panel.
            run.Do("click CentralAsiaMine", "wait 5", "click MinePanel/scrollViewTransform/0", "click MinePanel/mineViewer/enterButton", "wait 4");
            return run;
        }

        // The child of the holder nearest to the player.
        static Transform Nearest(string holder)
        {
            Vector3 player = GameManager.Instance.player.transform.position;
            // Children are sorted by distance to the player. First throws if the holder has no
            // children.
            return GameObject.Find(holder).transform.Cast<Transform>().OrderBy(t => Vector3.Distance(t.position, player)).First();
        }

        static string[] Messages()
        {
            // Only active message texts are returned.
            return GameManager.Instance.messageHolder.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        [Fact]
        public void TheOwnedDroneOverThePlayerMinesTheMineralsNearbyWithItsMissilesAndAmmoShownByTheHud()
        {
            using (GameRun run = InMine(("MinerDroneOwn", 1), ("MinerDroneLevel", 20)))
            {
                // The owned drone is parented to the player.
                Assert.Equal(GameManager.Instance.player.transform, Object.FindObjectOfType<MinerDrone>().transform.parent);
                Assert.Equal("20", run.Text("HudManager/droneAmmoText"));
                Transform mineral = Nearest("MineralHolder");
                run.Do("click MineralHolder/" + mineral.GetSiblingIndex(), "wait 20");
                // The pick and the drone's missiles, three a volley, broke it.
                Assert.False(mineral);
                Assert.True(DataManager.Instance.GetItemData(mineral.name.Replace("(Clone)", "")).amount > 0);
                int ammo = int.Parse(run.Text("HudManager/droneAmmoText"));
                // From 20 ammo, three missiles a volley leave 17, 14, 11 and so on, each 2 modulo
                // 3. So at least one full volley was fired and no partial one.
                Assert.True(ammo < 20 && ammo % 3 == 2);
                // Tapping the drone HUD turns it off.
                run.Do("click HudManager/minerDroneHud");
                Assert.Equal("The drone is off.", run.Text("HudManager/droneAmmoText"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheOwnedDragonKillsTheEnemyInItsRangeThatThePlayerOnlyWounded()
        {
            using (GameRun run = InMine(("DragonOwn", 1), ("DragonLevel", 5)))
            {
                Assert.Equal(GameManager.Instance.player.transform, Object.FindObjectOfType<Dragon>().transform.parent);
                Transform enemy = Nearest("EnemyHolder");
                string name = enemy.name.Replace("(Clone)", "");
                run.Do("click EnemyHolder/" + enemy.GetSiblingIndex(), "wait 12");
                Assert.False(enemy);
                // A PlayerPrefs key named after the enemy holds its kill count, 1 after this kill.
                // A nonzero hp shows the player lived.
                Assert.Equal(1, PlayerPrefs.GetInt(name));
                Assert.NotEqual("0", run.Text("HpBar/hpText").Split('/')[0]);
                run.Do("click HudManager/dragonHud");
                Assert.Equal("OFF", run.Text("HudManager/dragonText"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void APetUnlockedByItsMonstersKillsIsChosenInThePetPanelAndFollowsThePlayerFiringAtEnemies()
        {
            using (GameRun run = InMine(("Wolf", 20), ("Bat", 3)))
            {
                run.Do("click HudManager/menuGroup/PetButton", "wait 1", "click PetPanel/scrollViewTransform/0", "wait 0.5");
                // With these kill counts the first pet stays locked showing 30%, and tapping it
                // gives the hunt-more message.
                Assert.Equal("30%", run.Text("PetPanel/scrollViewTransform/0/lockedObject/remainText"));
                Assert.Contains("Hunt more of this monster to hire it.", Messages());
                // The second slot is unlocked and its first button hires it. The viewer then shows
                // level 1, 12 (x3), 10 m and a leave button.
                run.Do("click PetPanel/scrollViewTransform/1", "click PetPanel/petViewer/button1Text", "wait 0.5");
                Assert.Equal(("Lv. 1", "12 (x3)", "10 m", "Leave party"), (run.Text("PetPanel/petViewer/levelText"), run.Text("PetPanel/petViewer/detailViewer/attr2Obj/attr2ValueText"), run.Text("PetPanel/petViewer/detailViewer/attr3Obj/attr3ValueText"), run.Text("PetPanel/petViewer/button1Text")));
                Assert.Contains("The pet joined your party!", Messages());
                // The second button then shows 5000 and gives the not-enough-coins message.
                run.Do("click PetPanel/petViewer/button2Text", "click PetPanel/petViewer/button1Text", "wait 0.5");
                Assert.Equal("5000", run.Text("PetPanel/petViewer/detailViewer/attr2Obj/attr2ValueText"));
                Assert.Contains("Not enough coins.", Messages());
                run.Do("click PetPanel/OnBackButtonClick");
                Pet pet = Object.FindObjectOfType<Pet>();
                // After the panel closes, the hired wolf exists as a child of the player.
                Assert.Equal(("Wolf", GameManager.Instance.player.transform), (pet.petName, pet.transform.parent));
                Transform enemy = Nearest("EnemyHolder");
                string name = enemy.name.Replace("(Clone)", "");
                run.Do("click EnemyHolder/" + enemy.GetSiblingIndex(), "wait 12");
                // The player's hits left it wounded; the wolf's missiles killed it.
                Assert.False(enemy);
                Assert.Equal(1, PlayerPrefs.GetInt(name));
                Assert.NotEqual("0", run.Text("HpBar/hpText").Split('/')[0]);
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void ThePetsIdleRewardWaitsForItsTimeThenPaysExpForEachPetAtTheTopLevel()
        {
            using (var run = new GameRun())
            {
                run.Do(GameRun.NewMinerAtHome);
                // A new save's reward time is not yet due, so the reward is refused.
                run.Do("click HudManager/menuGroup/PetButton", "wait 1", "click PetPanel/OnRewardButtonClick", "click PetPanel/rewardViewer/OnRewardAcceptButtonClick", "wait 0.5");
                Assert.Contains("Your pets have no present yet.", Messages());
                PlayerPrefs.SetInt("WolfLevel", 9);
                // With WolfLevel 9 counted as top level, backdating by 26 hours should give 130
                // exp for one pet, 5 per hour.
                PlayerPrefs.SetString("PetExpRewardTime", System.DateTime.Now.AddHours(-26).Ticks.ToString());
                run.Do("click PetPanel/rewardViewer/OnRewardCancelButtonClick", "click PetPanel/OnRewardButtonClick");
                Assert.Equal(("1", "130"), (run.Text("PetPanel/rewardViewer/maxLvPetsText"), run.Text("PetPanel/rewardViewer/totalExpRewardsText")));
                Assert.StartsWith("26h (26:0:", run.Text("PetPanel/rewardViewer/timeBonusText"));
                run.Do("click PetPanel/rewardViewer/OnRewardAcceptButtonClick", "click PetPanel/OnBackButtonClick", "wait 0.5");
                // The new player's 0/50 takes the 130 exp: 50 fills level 1, and the remaining 80
                // shows against the next cap of 100.
                Assert.Equal("80/100", run.Text("HudManager/expText"));
                // Closing the panels must leave the game unpaused.
                Assert.False(GameManager.isPaused);
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }
    }
}
