/*
 * Plays the CentralAsia mine through GameRun: entering floors, the camera, the floor maze, mining,
 * fighting, traps, clearing floors, the boss chest and leaving. EnterMine prepares each run. It
 * skips the tutorial, writes the unlocked floor count to PlayerPrefs and sets the coin, both
 * before the city loads, and can enter a floor through the mine panel. The tests then read live
 * state from the DataManager and GameManager singletons and from the holder objects. Most of them
 * end by checking the log for exceptions and errors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class MineTests
    {
        // A new miner, past the tutorial, in the city of the mine's entrance; with floors unlocked beforehand, the given floor entered.
        static GameRun EnterMine(int unlocked = 0, int floor = -1)
        {
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            PlayerPrefs.SetInt("unlockedCentralAsiaMine", unlocked);
            // Any floor above 0 gets 1000 coin, enough for floor 1's entrance price of 500. The
            // city and floor 0 get none, which is why floor 1 is too dear in the entrance test.
            DataManager.Instance.playerData.coin = floor > 0 ? 1000 : 0;
            run.Do("tap SceneController.LoadScene CentralAsia", "wait 3");
            if (floor >= 0)
            {
                // The floor number doubles as the child's name under scrollViewTransform, so floor
                // 1 clicks the child named "1".
                run.Do("click CentralAsiaMine", "wait 5", "click MinePanel/scrollViewTransform/" + floor, "click MinePanel/mineViewer/enterButton", "wait 4");
            }
            return run;
        }

        [Fact]
        public void TheCameraFollowsThePlayerInItsModeAndTurnsAQuarterAroundHimOnASwipe()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                Transform camera = Camera.main.transform;
                Vector3 player = GameManager.Instance.player.transform.position;
                // offset is the camera's position relative to the player before the swipe.
                Vector3 offset = camera.position - player;
                Assert.Equal(DataManager.Instance.configData.isOrthographic, Camera.main.orthographic);
                run.Do("click HudManager/swipeButton", "wait 1");
                Vector3 turned = camera.position - GameManager.Instance.player.transform.position;
                // The swipe turns this offset a quarter turn about the Y axis with the player at
                // the center, so the camera keeps its distance from him.
                Assert.Equal(Quaternion.Euler(0f, 90f, 0f) * offset, turned);
            }
        }

        [Fact]
        public void TheMineEntranceListsTheFloorsAndEntersAnOpenOneButNotALockedOneOrOneTooDear()
        {
            // unlocked: 1 leaves floor 2 locked, and the coin is 0 here.
            using (GameRun run = EnterMine(unlocked: 1))
            {
                run.Do("click CentralAsiaMine", "wait 5");
                Assert.Equal(new[] { "Central Asia Mine 1 F", "Central Asia Mine 2 F", "Central Asia Mine 3 F" }, Enumerable.Range(0, 3).Select(i => run.Text("MinePanel/scrollViewTransform/" + i + "/alias")));
                // Clicking locked floor 2 leaves the viewer invisible, with its CanvasGroup alpha
                // at 0.
                run.Do("click MinePanel/scrollViewTransform/2");
                Assert.Equal(0f, GameManager.Instance.minePanel.mineViewer.GetComponent<CanvasGroup>().alpha);
                run.Do("click MinePanel/scrollViewTransform/1");
                // Floor 1 is open, but it costs 500 and the miner has no coin, so the enter button
                // is not interactable.
                Assert.Equal(("500", "Copper, Iron Ore, Coal", false), (run.Text("MinePanel/mineViewer/enterancePrice"), run.Text("MinePanel/mineViewer/minerals"), GameManager.Instance.minePanel.mineViewer.enterButton.interactable));
                run.Do("click MinePanel/mineViewer/OnCancelButtonClick", "click MinePanel/scrollViewTransform/0");
                // Floor 0 is free, so its enter button works with no coin.
                Assert.Equal(("Free", "Bat, Rat"), (run.Text("MinePanel/mineViewer/enterancePrice"), run.Text("MinePanel/mineViewer/enemies")));
                run.Do("click MinePanel/mineViewer/enterButton", "wait 4");
                Assert.Equal("CentralAsiaMine", SceneManager.GetActiveScene().name);
                // currentFloor counts from zero, and floor 0 holds eight minerals and three
                // enemies.
                Assert.Equal((0, 8, 3), (DataManager.Instance.playerData.currentFloor, Count("MineralHolder"), Count("EnemyHolder")));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheMazeOfTheFloorHasItsSizeAndEveryRoadIsReachableFromTheStart()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                // Maze holds one int per tile, where 0 marks a road tile.
                int[,] maze = Object.FindObjectOfType<MineGenerator>().Maze;
                Assert.Equal((11, 11), (maze.GetLength(0), maze.GetLength(1)));
                // A breadth-first search starts from tile (1,1); reached doubles as the visited
                // set, and open is the queue of tiles still to expand.
                var reached = new HashSet<(int, int)> { (1, 1) };
                var open = new Queue<(int x, int y)>(reached);
                while (open.Count > 0)
                {
                    var (x, y) = open.Dequeue();
                    // Neighbors are indexed without bounds checks, so the search relies on every
                    // tile of the outer edge being non-zero.
                    foreach (var next in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                    {
                        // HashSet.Add returns false for a tile already reached, so each road tile
                        // is queued only once.
                        if (maze[next.Item1, next.Item2] == 0 && reached.Add(next))
                        {
                            open.Enqueue(next);
                        }
                    }
                }
                // The number of reached tiles must equal the number of zero tiles, so no road is
                // cut off from the start.
                Assert.Equal(maze.Cast<int>().Count(tile => tile == 0), reached.Count);
                // The generator holds one child per tile, 121 in all.
                Assert.Equal(11 * 11, Object.FindObjectOfType<MineGenerator>().transform.childCount);
            }
        }

        [Fact]
        public void TappingAMineralSwingsTheToolUntilItBreaksAndGivesItsItem()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                GameObject mineral = GameObject.Find("MineralHolder").transform.GetChild(0).gameObject;
                // Removing "(Clone)" from the spawned mineral's name gives the name of its item in
                // DataManager.
                ItemData item = DataManager.Instance.GetItemData(mineral.name.Replace("(Clone)", ""));
                // Unity's bool conversion makes a destroyed GameObject false, so the loop stops
                // once the mineral breaks, after at most ten taps.
                for (int i = 0; i < 10 && mineral; i++)
                {
                    run.Do("click MineralHolder/0", "wait 8");
                }
                Assert.False(mineral);
                Assert.True(item.amount > 0);
                // One of floor 0's eight minerals is gone, leaving seven.
                Assert.Equal("7", run.Text("HudManager/remainMineralText"));
                // A floating damage text beginning with "-" shows the swings were drawn as hits.
                Assert.Contains(GameManager.Instance.floatingMessageHolder.GetComponentsInChildren<DamageText>(), t => t.damageText.text.StartsWith("-"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheSwordKillsAnEnemyThatFightsBackWhichCountsTheKillAndPaysItsReward()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                GameObject enemy = GameObject.Find("EnemyHolder").transform.GetChild(0).gameObject;
                string name = enemy.name.Replace("(Clone)", "");
                // The clicks stop once the enemy is destroyed, after at most 40 of them one second
                // apart.
                for (int i = 0; i < 40 && enemy; i++)
                {
                    run.Do("click EnemyHolder/0", "wait 1");
                }
                Assert.False(enemy);
                // The kill count is kept in PlayerPrefs under the enemy's name without "(Clone)",
                // so one kill stores 1.
                Assert.Equal(1, PlayerPrefs.GetInt(name));
                Assert.True(DataManager.Instance.playerData.exp > 0);
                // hp below 100 shows the enemy hit back during the fight.
                Assert.True(DataManager.Instance.playerData.hp < 100);
                // Three enemies on floor 0, minus the one killed, leaves 2.
                Assert.Equal("2", run.Text("HudManager/remainEnemyText"));
            }
        }

        [Fact]
        public void AutoPlayWithoutAToolFightsTheEnemiesThenTurnsItselfOff()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                // Passing null takes the tool away, so auto play has no mineral work and can only
                // fight.
                GameManager.Instance.player.EquipTool(null);
                // Forty seconds give auto play time to kill all three enemies and switch itself
                // off, which the HUD text shows as OFF.
                run.Do("click HudManager/autoPlayButton", "wait 40");
                Assert.Equal((0, "OFF"), (Count("EnemyHolder"), HudManager.Instance.autoPlayText.text));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheGunFiresBulletsAtTheTappedEnemyAndSpendsAmmo()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                // The pistol and its ammunition are given directly, and the 50 bullets are the
                // base the spending is measured against.
                DataManager.Instance.GetItemData("Pistol").amount = 1;
                DataManager.Instance.GetItemData("IronBullet").amount = 50;
                GameManager.Instance.player.EquipWeapon(DataManager.Instance.GetItemData("Pistol"));
                GameObject enemy = GameObject.Find("EnemyHolder").transform.GetChild(0).gameObject;
                // The first click locks on, so the lock-on marker is checked at the enemy's x.
                run.Do("click EnemyHolder/0", "wait 0.1");
                Assert.Equal(enemy.transform.position.x, Object.FindObjectOfType<EnemyLockOn>().transform.position.x);
                // The loop stops at the first bullet spent, after at most 20 clicks.
                for (int i = 0; i < 20 && DataManager.Instance.GetItemData("IronBullet").amount == 50; i++)
                {
                    run.Do("click EnemyHolder/0", "wait 1");
                }
                Assert.True(DataManager.Instance.GetItemData("IronBullet").amount < 50);
                // The HUD's ammo text must match the remaining bullet amount.
                Assert.Equal(DataManager.Instance.GetItemData("IronBullet").amount.ToString(), run.Text("HudManager/remainAmmoText"));
                Assert.NotEqual("", run.Text("HpBar/hpText"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void AnEnemysBulletLowersThePlayersHp()
        {
            using (GameRun run = EnterMine())
            {
                Vector3 player = GameManager.Instance.player.transform.position;
                // EnterMine() with no arguments stays in the city, so the Skeleton is spawned
                // there, five units along z from the player.
                Object.Instantiate(DataManager.Instance.enemyPrefabs[DataManager.Instance.GetEnemyPrefabIdx("Skeleton")], player + new Vector3(0f, 0f, 5f), Quaternion.identity);
                run.Do("wait 3");
                Assert.True(DataManager.Instance.playerData.hp < 100);
                // The enemy weapon sound clip is named "weapon" followed by the integer value of
                // WeaponClip.GUN.
                Assert.Equal("weapon" + (int)WeaponClip.GUN, SoundManager.Instance.enemyWeaponSource.clip.name);
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TrapsFallOnThePlayerOfAFloorWithTraps()
        {
            using (GameRun run = EnterMine(unlocked: 1, floor: 1))
            {
                // The four kills leave EnemyHolder empty, which is checked below, so the later hp
                // loss comes from traps and not from enemies.
                Kill(run, 4);
                // hp is sampled after the fight, so the comparison after the 15-second wait
                // measures only what fell on the player.
                int hp = DataManager.Instance.playerData.hp;
                run.Do("wait 15");
                Assert.True(DataManager.Instance.playerData.hp < hp);
                Assert.Equal(0, Count("EnemyHolder"));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void AClearedFloorOpensTheNextWhichTheHudEntersAndTheBombClearsTheMinerals()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                // Three kills clear floor 0, which shows the clear and next HUDs and unlocks floor
                // 1 in PlayerPrefs.
                Kill(run, 3);
                Assert.True(HudManager.Instance.stageClearHud.activeSelf && HudManager.Instance.stageNextHud.activeSelf);
                Assert.Equal(1, PlayerPrefs.GetInt("unlockedCentralAsiaMine"));
                Assert.Equal("The floor is cleared!", run.Text("HeadUpMessage/messageText"));
                // A MarsBomb is given before going down, so the bomb button has one to use on
                // floor 1.
                DataManager.Instance.GetItemData("MarsBomb").amount = 1;
                run.Do("click HudManager/stageNextHud", "wait 4");
                // Floor 1 holds ten minerals.
                Assert.Equal((1, 10), (DataManager.Instance.playerData.currentFloor, Count("MineralHolder")));

                // The bomb destroys every mineral and is used up, and the retry HUD then appears.
                run.Do("click HudManager/BombButton", "wait 4");
                Assert.Equal((0, 0), (Count("MineralHolder"), DataManager.Instance.GetItemData("MarsBomb").amount));
                Assert.True(HudManager.Instance.stageRetryHud.activeSelf);
                // Retrying reloads floor 1 with its ten minerals.
                run.Do("click HudManager/stageRetryHud", "wait 4");
                Assert.Equal((1, 10), (DataManager.Instance.playerData.currentFloor, Count("MineralHolder")));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheBossDeathOpensTheBossChestWhoseAdGivesAnotherChest()
        {
            using (GameRun run = EnterMine(unlocked: 1, floor: 1))
            {
                // The boss is spawned by tapping RespawnBoss directly, and it is taken to be the
                // holder's last child.
                run.Do("tap MineRespawner.RespawnBoss", "wait 0.5");
                Assert.Equal("The boss has appeared!", run.Text("HeadUpMessage/messageText"));
                Transform holder = GameObject.Find("EnemyHolder").transform;
                holder.GetChild(holder.childCount - 1).GetComponent<Enemy>().TakeDamage(100000);
                run.Do("wait 1");
                Assert.True(GameManager.Instance.bossChestObject.activeSelf);
                BossChestPanel chest = GameManager.Instance.bossChestPanel;
                // After the first chest, the second stays locked until the extra chance button's
                // ad is watched.
                run.Do("click BossChestPanel/chestButton1");
                Assert.False(chest.chestButton2.interactable);
                run.Do("click BossChestPanel/extraChanceButton", "wait 1");
                Assert.True(chest.chestButton2.interactable);
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheExitAsksThenLeadsBackToTheMinesCity()
        {
            using (GameRun run = EnterMine(floor: 0))
            {
                run.Do("click MineExit", "wait 15");
                Assert.Equal("Leave the mine?", run.Text("DialogPanel/messageText"));
                run.Do("click DialogPanel/AcceptButton", "wait 4");
                // Back in CentralAsia, startScenePosition holds the CENTRAL_ASIA_MINE gate.
                Assert.Equal(("CentralAsia", Gate.CENTRAL_ASIA_MINE), (SceneManager.GetActiveScene().name, DataManager.Instance.playerData.startScenePosition));
                Assert.DoesNotContain("[exception]", run.Log);
                Assert.DoesNotContain("error:", run.Log);
            }
        }
    }
}
