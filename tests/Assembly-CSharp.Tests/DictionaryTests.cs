/*
 * Plays a miner game to check two dictionary screens against the data sheets. The HUD dictionary's
 * menus are sorted by name, level and price, and its entry pages show clickable links. The miner
 * menu's mineral and monster dictionaries are checked for their details, owned filter, tabs and
 * closing. Expected lists come from DataManager with the same culture sort, and screen lists are
 * read from a panel's active children. Fixed values such as Coal's price or Bat's stats tie the
 * tests to the current data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class DictionaryTests
    {
        // The first text of each active entry below PATH, in order.
        static string[] Entries(string path)
        {
            // Skips inactive children so hidden slots are not counted, and reads the Text on each
            // slot's first child.
            Transform list = Host.Shell.Find(path).transform;
            return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetChild(0).GetComponent<Text>().text).ToArray();
        }

        static string[] ByName(Func<ItemData, bool> which)
        {
            // Aliases sorted with the current culture, the order the name sort is expected to
            // produce.
            return DataManager.Instance.items.Where(which).Select(i => i.itemAlias).OrderBy(a => a, StringComparer.CurrentCulture).ToArray();
        }

        static ItemData ItemByAlias(string alias)
        {
            // Throws if no item has the alias, which fails the test.
            return DataManager.Instance.items.First(i => i.itemAlias == alias);
        }

        [Fact]
        public void TheDictionaryListsEachMenuSortedAndShowsAnEntrysPageWithItsLinksThenCloses()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3", "click HudManager/menuGroup/bottomHudGroup/dictionaryHud", "wait 1");
                // A monster's drop leads to Coal, whose melt leads to Iron, dropped by Goblin: each page lists its own links.
                run.Do("click DictionaryPanel/menuLayout/MenuMonsterButton", "click DictionaryPanel/slotTransform/0", "click DictionaryPanel/goodsSlot/0");
                // The first goods slot of the first monster is Coal, and object1Text holds its
                // price.
                Assert.Equal(("Coal", "$5"), (run.Text("DictionaryPanel/objectNameText"), run.Text("DictionaryPanel/object1Text")));
                Assert.Equal(new[] { "Mongolia", "Central Asia Mine 1F", "Central Asia Mine 2F" }, Entries("DictionaryPanel/fieldSlot"));
                Assert.Equal(new[] { "Bat" }, Entries("DictionaryPanel/monsterSlot"));
                Assert.Equal(new[] { "Steel", "Briquette" }, Entries("DictionaryPanel/goodsSlot"));
                // Index 1 is Iron Ore, and its label carries the red colour markup as part of the
                // text.
                Assert.Equal("Iron Ore <color=#ff0000ff>(?)</color>", Entries("DictionaryPanel/meltSlot")[1]);
                run.Do("click DictionaryPanel/meltSlot/1");
                Assert.Equal(new[] { "Coal", "Rock" }, Entries("DictionaryPanel/materialsSlot"));
                run.Do("click DictionaryPanel/monsterSlot/0");
                Assert.Equal(("Goblin", "Lv.4"), (run.Text("DictionaryPanel/objectNameText"), run.Text("DictionaryPanel/object1Text")));
                // A monster page has no materials list, so that slot group is hidden.
                Assert.False(Host.Shell.Find("DictionaryPanel/materialsSlot").activeSelf);

                // Backs out of the open page and menu before the loop opens each menu in turn.
                run.Do("key Escape", "key Escape");
                var menus = new (string, Func<ItemData, bool>)[]
                {
                    ("Mineral", i => i.category == ItemCategory.MINERAL), ("Sword", i => i.category == ItemCategory.WEAPON && i.WeaponParam.Type == "SWORD"),
                    ("Gun", i => i.category == ItemCategory.WEAPON && i.WeaponParam.Type == "GUN"), ("Armor", i => i.category == ItemCategory.ARMOR),
                    ("Tool", i => i.category == ItemCategory.TOOL), ("Helmet", i => i.category == ItemCategory.HELMET),
                    ("Bullet", i => i.category == ItemCategory.BULLET), ("Gem", i => i.category == ItemCategory.GEM)
                };
                foreach (var (menu, which) in menus)
                {
                    // Each menu is sorted by name and compared with the aliases of the matching
                    // items; swords and guns are told apart by the weapon sheet's Type.
                    run.Do("click DictionaryPanel/menuLayout/Menu" + menu + "Button", "click DictionaryPanel/sortByNameButton");
                    Assert.Equal(ByName(which), Entries("DictionaryPanel/slotTransform"));
                    run.Do("key Escape");
                }
                run.Do("click DictionaryPanel/menuLayout/MenuGemButton", "click DictionaryPanel/sortByLevelButton");
                // Sorted by level, the three gems come out in ascending Level, read back through
                // their aliases.
                Assert.Equal(new[] { 2, 3, 8 }, Entries("DictionaryPanel/slotTransform").Select(a => ItemByAlias(a).GemParam.Level));
                run.Do("key Escape", "click DictionaryPanel/menuLayout/MenuGunButton", "click DictionaryPanel/sortByPriceButton");
                // Sorting guns by price gives ascending prices, so slot 0 is the cheapest, Pistol.
                Assert.Equal(new[] { 3000, 6000, 25000, 30000, 50000 }, Entries("DictionaryPanel/slotTransform").Select(a => ItemByAlias(a).price));
                run.Do("click DictionaryPanel/slotTransform/0");
                // Row 4, column 1 of the spec table shows the gun's bullet.
                Assert.Equal(("Pistol", "Gun spec", "Iron Bullet"), (run.Text("DictionaryPanel/objectNameText"), run.Text("DictionaryPanel/specBar/specTitleText"), run.Text("DictionaryPanel/specSlot/4/1")));

                // Three Escapes leave the page, the menu and the panel; after the wait its scene
                // must be unloaded.
                run.Do("key Escape", "key Escape", "key Escape", "wait 1");
                Assert.False(Loaded("UIDictionaryPanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void MonstersSortByNameAndLevelAndTheMinersMonsterDictionaryShowsOnesStatsDropsAndPlaces()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3", "click HudManager/menuGroup/bottomHudGroup/dictionaryHud", "wait 1");
                run.Do("click DictionaryPanel/menuLayout/MenuMonsterButton", "click DictionaryPanel/sortByNameButton");
                var enemies = DataManager.Instance.sheetEnemy.sheets[0].list;
                // Monster names are shown translated, so the expected order sorts the
                // translations.
                Assert.Equal(enemies.Select(e => DataManager.Instance.GetTranslation(e.Name)).OrderBy(a => a, StringComparer.CurrentCulture), Entries("DictionaryPanel/slotTransform"));
                run.Do("click DictionaryPanel/sortByLevelButton");
                // Maps each shown name back to its enemy's Level and requires the levels in
                // ascending order, which allows tied levels in any order.
                Assert.Equal(enemies.Select(e => e.Level).OrderBy(l => l), Entries("DictionaryPanel/slotTransform").Select(a => enemies.First(e => DataManager.Instance.GetTranslation(e.Name) == a).Level));

                // Closes the HUD dictionary and opens the one reached from the miner's bag menu,
                // using the menu-opening command shared with the bag tests.
                run.Do("key Escape", "key Escape", "wait 1", BagTests.OpenMenu, "click GameManager/minerBagPanel/MinerDictionaryButton", "wait 1");
                run.Do("click MinerDictionaryPanel/OnMonsterDictionaryButtonClick", "wait 0.1");
                // Every enemy row gets an entry.
                Assert.Equal(enemies.Count, Entries("MonsterDicPanel/scrollViewTransform").Length);
                run.Do("click MonsterDicPanel/scrollViewTransform/0");
                Assert.Equal(("Bat", "1", "5", "Sword"), (run.Text("MonsterDicPanel/detailViewPanel/monsterText"), run.Text("MonsterDicPanel/detailViewPanel/levelText"), run.Text("MonsterDicPanel/detailViewPanel/powerText"), run.Text("MonsterDicPanel/detailViewPanel/weaponText")));
                Assert.Equal("Central Asia Mine 1F, Central Asia Mine 2F\n", run.Text("MonsterDicPanel/detailViewPanel/monsterLocationText"));
                // Output minerals are identified by the sprite name of the icon under each slot.
                Assert.Equal(new[] { "Coal", "Leather" }, Enumerable.Range(0, 2).Select(i => Host.Shell.Find("MonsterDicPanel/detailViewPanel/outputMinerals/" + i + "/0").GetComponent<Image>().sprite.name));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMineralDictionaryListsMineralsByNameAndShowsOnesRewardsAndWhereItIsFound()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3", BagTests.OpenMenu, "click GameManager/minerBagPanel/MinerDictionaryButton", "wait 1");
                Assert.Equal(ByName(i => i.category == ItemCategory.MINERAL), Entries("MineralDicPanel/scrollViewTransform"));
                // Clicks Coal wherever the name sort placed it.
                run.Do("click MineralDicPanel/scrollViewTransform/" + Array.IndexOf(Entries("MineralDicPanel/scrollViewTransform"), "Coal"));
                Assert.Equal(("$5", "Bat\n", "Mongolia, Central Asia Mine 1F, Central Asia Mine 2F\n"), (run.Text("MineralDicPanel/detailViewPanel/priceText"), run.Text("MineralDicPanel/detailViewPanel/monsterDropText"), run.Text("MineralDicPanel/detailViewPanel/mineralLocationText")));
                // Of the three output slots, the first shows 1, the second a question mark and the
                // third is empty.
                Assert.Equal(new[] { "1", "?", "" }, Enumerable.Range(0, 3).Select(i => run.Text("MineralDicPanel/detailViewPanel/outputMinerals/" + i + "/1")));
                run.Do("click MineralDicPanel/detailViewPanel/outputMinerals/1");
                Assert.Equal("Iron Ore", run.Text("MineralDicPanel/detailViewPanel/mineralText"));
                // Gives Coal a nonzero amount; with the own filter only Coal is expected, so no
                // other mineral may be held at this point.
                DataManager.Instance.GetItemData("Coal").amount = 3;
                run.Do("click MineralDicPanel/ownButton");
                Assert.Equal(new[] { "Coal" }, Entries("MineralDicPanel/scrollViewTransform"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMinerDictionaryOpensFromTheMinerMenuSwitchesTabsAndClosesItsScene()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3", BagTests.OpenMenu, "click GameManager/minerBagPanel/MinerDictionaryButton", "wait 1");
                Assert.True(Loaded("UIMinerDictionaryPanel"));
                // Switching to monsters hides the mineral tab and shows the monster tab.
                run.Do("click MinerDictionaryPanel/OnMonsterDictionaryButtonClick");
                Assert.Equal((false, true), (Host.Shell.Find("MinerDictionaryPanel/MineralDicPanel").activeSelf, Host.Shell.Find("MinerDictionaryPanel/MonsterDicPanel").activeSelf));
                run.Do("click MinerDictionaryPanel/OnCloseButtonClick", "wait 1");
                Assert.False(Loaded("UIMinerDictionaryPanel"));
                // Closing must also leave the game unpaused.
                Assert.False(GameManager.isPaused);
            }
        }
    }
}
