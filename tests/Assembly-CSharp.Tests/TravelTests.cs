/*
 * Plays travel from a fresh game through GameRun commands and checks where the player ends up, by
 * the active scene's name and by the player's position against named StartingPosition objects.
 * Home can run commands at the title first, such as switching the language, before GameRun's
 * new-miner-at-home sequence. Some tests set level, coin and PlayerPrefs keys directly to unlock
 * cities, the spaceship or the Mars gate instead of playing up to them. The start a player lands
 * at is named after the place just left: entering Mongolia from Central Asia puts them at
 * CENTRAL_ASIA, and leaving it puts them at MONGOLIA.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    // Travel from a new game: the tutorial's gates to home; from home the maps, the train station, the gates, the way home
    // and the mission to Mars.
    public class TravelTests
    {
        const string WorldMap = "Canvas/worldMapPanel";
        const string Station = "Canvas/trainStationPanel";

        static GameRun Home(params string[] beforeNewGame)
        {
            var run = new GameRun();
            // These commands run before the new-game sequence, while the title panel can still be
            // clicked.
            run.Do(beforeNewGame);
            run.Do(GameRun.NewMinerAtHome);
            return run;
        }

        static string Place()
        {
            return SceneManager.GetActiveScene().name;
        }

        // The player stands where the start of that name is.
        static void At(string start)
        {
            // Both positions are compared as Vector3 strings, which carry only a few decimals, so
            // tiny float differences do not fail the check.
            Assert.Equal(Shell.Find("StartingPosition" + start).transform.position.ToString(), GameManager.Instance.player.transform.position.ToString());
        }

        static string[] Mines(string map)
        {
            Transform slots = Shell.Find(map + "/dungeonPanel/scrollViewTransform").transform;
            // Unlike the store slots, every child is read, active or not.
            return Enumerable.Range(0, slots.childCount).Select(i => slots.GetChild(i).GetComponent<DungeonSlot>().dungeonText.text).ToArray();
        }

        // The tutorial's gates that stand open.
        static int OpenGates()
        {
            Tutorial tutorial = Object.FindObjectOfType<Tutorial>();
            // A gate counts as open when its object is inactive, so the count runs from 0 to 4.
            return new[] { tutorial.gate1, tutorial.gate2, tutorial.gate3, tutorial.gate4 }.Count(gate => !gate.activeSelf);
        }

        // The tutorial helper's item taken, then equipped from the bag that its second dialog opens.
        static string[] TakeAndEquip(string npc, string viewer)
        {
            // Callers pass ViewerTool for the pickax helper and ViewerWeapon for the sword helper;
            // the bag's first slot is the one equipped.
            return new[] { "click " + npc, "wait 8", "click DialogPanel/AcceptButton", "wait 1", "click " + npc, "wait 1", "click DialogPanel/AcceptButton", "wait 1",
                "click BagPanel/scrollViewTransform/0", "click SlotViewer/" + viewer + "/equipButton", "click BagPanel/BackButton", "click GameManager/minerBagPanel/OnMinerCloseButtonClick", "wait 1" };
        }

        [Fact]
        public void TheTutorialOpensAGateForThePickaxTheMineralsMinedTheStickAndTheMonsterBeatenThenItsEndLeadsHome()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
                // Finds the translation row whose English matches the shown intro text, proving
                // the intro starts at the row keyed Intro0.
                Assert.Equal("Intro0", DataManager.Instance.translator.sheets[0].list.Find(r => r.English == run.Text("Tutorial/introPanel/introText")).Key);
                // Seven Next clicks page through to the end, after which the intro panel is
                // hidden.
                run.Do(Enumerable.Repeat("click Tutorial/introPanel/NextButton", 7).ToArray());
                Assert.False(Shell.Find("Tutorial/introPanel").activeSelf);
                run.Do(TakeAndEquip("TutorialNpcTool", "ViewerTool"));
                Assert.Equal(1, OpenGates());
                // Each pass mines the first remaining mineral; the cap of 10 ends the loop if
                // minerals never run out, and the gate count then fails.
                for (int i = 0; i < 10 && GameRun.Count("MineralHolder") > 0; i++)
                {
                    run.Do("click Tutorial/MineralHolder/0", "wait 8");
                }
                Assert.Equal(2, OpenGates());
                run.Do(TakeAndEquip("TutorialNpcSword", "ViewerWeapon"));
                Assert.Equal(3, OpenGates());
                // Same pattern for the monsters, with up to 30 tries a second apart.
                for (int i = 0; i < 30 && GameRun.Count("EnemyHolder") > 0; i++)
                {
                    run.Do("click Tutorial/EnemyHolder/0", "wait 1");
                }
                Assert.Equal(4, OpenGates());
                Assert.True(Object.FindObjectOfType<Tutorial>().link4.activeSelf);
                run.Do("click TutorialNpcEnd", "wait 8");
                Assert.Equal("The tutorial is over. Let's go home!", run.Text("DialogPanel/messageText"));
                run.Do("click DialogPanel/AcceptButton", "wait 3");
                Assert.Equal("MyHome", Place());
                Assert.DoesNotContain("[exception]", run.Log);
                // This test also rejects any "error:" line, not only exceptions.
                Assert.DoesNotContain("error:", run.Log);
            }
        }

        [Fact]
        public void TheWorldMapSortsItsMinesRefusesALockedCityAndTakesThePlayerToAnOpenCitysStation()
        {
            // Korean is chosen at the title before the new game, so the map texts below come out
            // in Korean.
            using (GameRun run = Home("click TitlePanel/OnConfigButtonClick", "click Config/OnLanguageButtonClick", "wait 0.1", "click LanguagePanel/OnKoreanButtonClick", "key Escape", "wait 0.1"))
            {
                // Sorting by name and then by level swaps the two mines' order.
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/OnDungeonViewButtonClick", "click " + WorldMap + "/dungeonPanel/OnSortByNameButtonClick");
                Assert.Equal(new[] { "스마트 컴퍼니", "중앙아시아 광산" }, Mines(WorldMap));
                run.Do("click " + WorldMap + "/dungeonPanel/OnSortByLevelButtonClick");
                Assert.Equal(new[] { "중앙아시아 광산", "스마트 컴퍼니" }, Mines(WorldMap));
                Assert.Equal("(Lv.3)", run.Text(WorldMap + "/scrollRect/Korea/LevelText"));

                run.Do("click " + WorldMap + "/scrollRect/Korea", "wait 3");
                // Korea shows Lv.3, so the fresh player stays home and gets the level message
                // instead.
                Assert.Equal(("MyHome", "레벨 3 이상부터 갈 수 있습니다."), (Place(), run.Text("TextManager/messageText")));
                run.Do("click TextManager/TextBox", "click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/CentralAsia", "wait 3");
                Assert.Equal("CentralAsia", Place());
                // Arriving by map puts the player at the city's station start, and the game is
                // left unpaused.
                At("CENTRAL_ASIA_STATION");
                Assert.False(GameManager.isPaused);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheKingdomsGateOpensOnceTheSpaceshipIsBuiltAndItsMissionFliesToMars()
        {
            using (GameRun run = Home())
            {
                // Level is raised straight to 10 rather than earned.
                DataManager.Instance.playerData.level = 10;
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/Kingdom", "wait 3");
                // Without the SpaceShip key the gate is not in the scene at all.
                Assert.Null(GameObject.Find("MarsGate"));
                PlayerPrefs.SetInt("SpaceShip", 1);
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/Kingdom", "wait 3", "click MarsGate", "wait 5");
                Assert.Equal("Join the mission to Mars?", run.Text("DialogPanel/messageText"));
                run.Do("click DialogPanel/AcceptButton", "wait 3");
                Assert.True(Shell.Find("Spaceship/gameoverPanel").activeSelf);
                // The launch takes a key press and about eleven seconds before Mars is loaded with
                // GameScene still first.
                run.Do("click Spaceship/gameoverPanel/OnAcceptButtonClick", "key LeftArrow", "wait 11");
                Assert.Equal(("GameScene", "Mars"), (SceneManager.GetSceneAt(0).name, Place()));
                At("KINGDOM");
                // The mission saves the gate as open for later trips.
                Assert.Equal(1, PlayerPrefs.GetInt("MissionToMarsGateOpen"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMarsMapOnMarsListsTheMarsMinesAndTakesThePlayerToAnOpenSector()
        {
            using (GameRun run = Home())
            {
                DataManager.Instance.playerData.level = 10;
                PlayerPrefs.SetInt("SpaceShip", 1);
                // With the gate already saved open, accepting the dialog goes straight to Mars
                // without the spaceship sequence.
                PlayerPrefs.SetInt("MissionToMarsGateOpen", 1);
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/Kingdom", "wait 3", "click MarsGate", "wait 5", "click DialogPanel/AcceptButton", "wait 3");
                Assert.Equal("Mars", Place());
                run.Do("click WorldMap", "wait 5", "click Canvas/marsMapPanel/OnDungeonViewButtonClick");
                Assert.Equal(new[] { "Mars Sector A Mine", "Mars Sector D Mine" }, Mines("Canvas/marsMapPanel"));
                run.Do("click Canvas/marsMapPanel/scrollRect/MarsSectorD", "wait 3");
                // Level 10 falls short of Sector D's 12, so the player stays on Mars.
                Assert.Equal(("Mars", "You need level 12 or higher to go there."), (Place(), run.Text("TextManager/messageText")));
                run.Do("click TextManager/TextBox", "click HudManager/worldmapButton", "click Canvas/marsMapPanel/scrollRect/MarsSectorA", "wait 3");
                Assert.Equal("MarsSectorA", Place());
                At("MARS_SECTOR_A_STATION");
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheTrainStationSellsATicketForCoinGivesOneForAnAdAndThenRidesFreeForAWhile()
        {
            using (GameRun run = Home())
            {
                // 3000 coins are below Korea's 5000 price, so the first purchase is refused.
                DataManager.Instance.playerData.coin = 3000;
                DataManager.Instance.playerData.level = 5;
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/CentralAsia", "wait 3", "click TrainStation", "wait 5");
                run.Do("click " + Station + "/stationPanel/buyButton", "click " + Station + "/stationPanel/countries/Korea");
                Assert.Equal(("Korea", "$5,000"), (run.Text(Station + "/buyPanel/stationNameText"), run.Text(Station + "/buyPanel/stationPriceText")));
                run.Do("click " + Station + "/buyPanel/OnBuyAcceptButtonClick");
                // The refusal appears as a message under MessageHolder, read through the show
                // command.
                Assert.Contains("Not enough coins.", run.Do("wait 1", "show Canvas/MessageHolder"));
                DataManager.Instance.playerData.coin = 8000;
                run.Do("click " + Station + "/stationPanel/countries/Korea", "click " + Station + "/buyPanel/OnBuyAcceptButtonClick");
                // 8000 less the 5000 ticket leaves 3000, and Korea is saved as unlocked.
                Assert.Equal((3000d, 1), (DataManager.Instance.playerData.coin, PlayerPrefs.GetInt("KoreaUnlocked")));

                run.Do("click " + Station + "/stationPanel/buyButton", "click " + Station + "/stationPanel/countries/Kingdom");
                Random.InitState(1); // the second chest then hides the ad
                // The chest gives a free ticket, saved under FreeTrainStationTicket, and the ride
                // ends at the Kingdom's station.
                run.Do("click " + Station + "/chancePanel/chestButton2", "wait 4");
                Assert.Equal(("Kingdom", true), (Place(), PlayerPrefs.HasKey("FreeTrainStationTicket")));
                At("KINGDOM_STATION");
                Assert.Contains("Free ticket activated!", run.Do("wait 1", "show Canvas/MessageHolder"));

                run.Do("click TrainStation", "wait 5");
                // The station then shows the free ticket's remaining time, starting at two
                // minutes.
                Assert.StartsWith("Free ticket for 2m", run.Text(Station + "/stationPanel/freeTicketBar/freeTickTimeText"));
                // CentralAsia is reached while the free ticket lasts.
                run.Do("click " + Station + "/stationPanel/countries/CentralAsia", "wait 3");
                Assert.Equal("CentralAsia", Place());
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void AGateLeadsFromTheCityToItsFieldAndBackWithThePointerOnTheGate()
        {
            using (GameRun run = Home())
            {
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/CentralAsia", "wait 3", "click Mongolia", "wait 0.1");
                // The destination pointer sits 0.05 above the gate's interaction location, and the
                // gate carries an indication arrow.
                Assert.Equal(Shell.Find("Mongolia").GetComponent<Interactable>().interactionLocation.position + new Vector3(0f, 0.05f, 0f), Shell.Find("DestinationPointer").transform.position);
                Assert.NotNull(Shell.Find("Mongolia/IndicationArrow").GetComponent<IndicationArrow>());
                run.Do("wait 5");
                // Entering the field records CENTRAL_ASIA as the start position, so the player
                // appears at the CENTRAL_ASIA start inside Mongolia.
                Assert.Equal(("Mongolia", Gate.CENTRAL_ASIA), (Place(), DataManager.Instance.playerData.startScenePosition));
                At("CENTRAL_ASIA");
                run.Do("click FieldExit", "wait 5");
                Assert.Equal("CentralAsia", Place());
                // Leaving through FieldExit puts the player at the city's MONGOLIA start.
                At("MONGOLIA");
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheHomeButtonLeadsHome()
        {
            using (GameRun run = Home())
            {
                run.Do("click HudManager/worldmapButton", "click " + WorldMap + "/scrollRect/CentralAsia", "wait 3", "click HudManager/menuGroup/MyHomeButton");
                // The home button asks first; accepting loads MyHome with the player at the
                // CENTRAL_ASIA start, named after the city left.
                Assert.Equal("Go back home?", run.Text("DialogPanel/messageText"));
                run.Do("click DialogPanel/AcceptButton", "wait 3");
                Assert.Equal("MyHome", Place());
                At("CENTRAL_ASIA");
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
