/*
 * Loads the game's data sheets into a DataManager and cross-checks them. Every item has a row in
 * its category's sheet, and every name a sheet refers to resolves: items, monsters, scenes,
 * factories and reward packs. Numeric fields keep their ordering rules, and every translation key
 * written in the source or built from names is checked. Local helpers gather problems into one
 * list instead of asserting one by one, so a single run reports every broken row and fails once at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        /// <summary>
        /// Sheets use this word for an empty cell; the name checks let it pass, and reward and pack
        /// parsing skip it.
        /// </summary>
        const string Undefined = "UNDEFINED";

        // The data assets as the start hands them to DataManager: every name that a script looks up is found, every
        // value parses as the scripts parse it, and every key that the code asks for has an English and a Korean text.
        [Fact]
        public void EveryLookupOfTheScriptsFindsItsDataAndEveryKeyItsTexts()
        {
            // Points the engine at a fresh prefs file in a new temp folder so no earlier run's
            // saved data is read.
            EngineLoop.Reset(Path.Combine(Directory.CreateTempSubdirectory().FullName, "prefs.json"));
            new GameObject("IAPManager").AddComponent<IAPManager>();
            var holder = new GameObject("DataManager");
            // The holder stays inactive while the component is added and filled, so Unity does not
            // run its Awake before the sheets are in place.
            holder.SetActive(false);
            DataManager data = holder.AddComponent<DataManager>();
            DataAssets.Fill(data);
            PlayerData player = data.playerData;
            // Captured straight after the fill, before the new game and load run, and checked
            // against the item list near the end.
            string[] equipped =
            {
                player.weapon, player.tool, player.armor, player.helmet, player.gem, player.sword, player.gun, player.bullet, player.factory
            };
            holder.SetActive(true);
            data.NewGameWithPlayer(PlayerType.MINER);
            data.LoadPlayerData();

            var problems = new List<string>();
            // Records a failure without stopping, so every row still gets checked.
            void Check(bool ok, string problem)
            {
                if (!ok)
                {
                    problems.Add(problem);
                }
            }
            // Wraps a lookup that may throw, such as parsing a reward string, and turns the
            // exception into a problem line naming where it happened.
            void Parse(string where, Action read)
            {
                try
                {
                    read();
                }
                catch (Exception e)
                {
                    problems.Add(where + ": " + e.GetType().Name + " " + e.Message);
                }
            }
            // Leaving the category as UNDEFINED accepts an item of any category; otherwise the
            // category must match too.
            void Item(string name, string where, ItemCategory category = ItemCategory.UNDEFINED)
            {
                ItemData item = data.GetItemData(name);
                Check(item != null && (category == ItemCategory.UNDEFINED || item.category == category), where + ": no " + category + " item " + name);
            }
            void Monster(string name, string where)
            {
                Check(name == Undefined || data.GetEnemyData(name) != null, where + ": no enemy " + name);
            }
            // Reward packs may name Coin or Exp, which are not items; any other name must be a
            // known item.
            void Reward(string pack, string where)
            {
                Parse(where, () =>
                {
                    if (pack != Undefined)
                    {
                        string name = Services.GetRewardItem(pack).itemName;
                        Check(name == "Coin" || name == "Exp" || data.GetItemData(name) != null, where + ": no item " + name);
                    }
                });
            }
            // Like Reward, but through the mineral requirement parser, where only Coin is allowed
            // besides items.
            void Pack(string pack, string where)
            {
                Parse(where, () =>
                {
                    if (pack != Undefined)
                    {
                        string name = Services.GetInMineral(pack).mineralName;
                        Check(name == "Coin" || data.GetItemData(name) != null, where + ": no item " + name);
                    }
                });
            }
            List<DataSheetSceneLevel.Param> scenes = data.sheetSceneLevel.sheets[0].list;
            // A scene counts as known when the first scene-level sheet has a row of that name.
            void Place(string name, string where)
            {
                Check(name == Undefined || scenes.Any(s => s.Name == name), where + ": no scene " + name);
            }

            // Items and the rows of their sheets, both ways.
            foreach (ItemData item in data.items)
            {
                // Maps the item to its sheet row; bullets are found by name in the bullet sheet,
                // and any other category yields null, so such an item is reported as having no
                // row.
                object row = item.category switch
                {
                    ItemCategory.WEAPON => item.WeaponParam,
                    ItemCategory.TOOL => item.ToolParam,
                    ItemCategory.ARMOR => item.ArmorParam,
                    ItemCategory.HELMET => item.HelmetParam,
                    ItemCategory.GEM => item.GemParam,
                    ItemCategory.MINERAL => item.MineralParam,
                    ItemCategory.BULLET => data.sheetBullet.sheets[0].list.Find(p => p.Name == item.name),
                    _ => null
                };
                Check(row != null, item.name + ": no row of its " + item.category + " sheet");
                // Each ingredient and each product must be a known item; Parse keeps a throwing
                // list from ending the loop.
                Parse(item.name + " In", () => item.InMinerals.ForEach(m => Item(m.mineralName, item.name + " In")));
                Parse(item.name + " Out", () => item.OutMinerals.ForEach(m => Item(m.itemName, item.name + " Out")));
            }
            // The reverse direction: each sheet row must also be an item of the matching category.
            foreach (DataSheetWeapon.Param p in data.sheetWeapon.sheets[0].list)
            {
                Item(p.Name, "Weapon", ItemCategory.WEAPON);
                Place(p.City, p.Name);
                bool gun = p.Type == "GUN" && data.GetItemData(p.bullet)?.category == ItemCategory.BULLET;
                // A SWORD must have bullet UNDEFINED; any other row passes only as a GUN whose
                // bullet is an item of category BULLET, so a GUN with a mineral as bullet fails.
                Check(p.Type == "SWORD" ? p.bullet == Undefined : gun, p.Name + ": Type " + p.Type + " with bullet " + p.bullet);
            }
            data.sheetTool.sheets[0].list.ForEach(p => { Item(p.Name, "Tool", ItemCategory.TOOL); Place(p.City, p.Name); });
            data.sheetArmor.sheets[0].list.ForEach(p => { Item(p.Name, "Armor", ItemCategory.ARMOR); Place(p.City, p.Name); });
            data.sheetHelmet.sheets[0].list.ForEach(p => { Item(p.Name, "Helmet", ItemCategory.HELMET); Place(p.City, p.Name); });
            data.sheetGem.sheets[0].list.ForEach(p => { Item(p.Name, "Gem", ItemCategory.GEM); Place(p.Location, p.Name); });
            data.sheetBullet.sheets[0].list.ForEach(p => { Item(p.Name, "Bullet", ItemCategory.BULLET); Place(p.City, p.Name); });
            foreach (DataSheetMineral.Param p in data.sheetMineral.sheets[0].list)
            {
                Item(p.Name, "Mineral", ItemCategory.MINERAL);
                Place(p.CraftCity, p.Name);
                // The first reward pack, when set, must begin with the mineral's own name followed
                // by a space.
                Check(p.Reward1 == Undefined || p.Reward1.StartsWith(p.Name + " "), p.Name + ": Reward1 " + p.Reward1);
                new[] { p.Reward1, p.Reward2, p.Reward3 }.ToList().ForEach(r => Reward(r, p.Name + " Reward"));
            }
            Check(data.sheetMineral.sheets[0].list.Any(p => p.Factor == 0), "the mineral market has no stock (Factor 0)");

            // Monsters, places and what they hold.
            foreach (DataSheetEnemy.Param p in data.sheetEnemy.sheets[0].list)
            {
                // Every enemy whose weapon is not Melee is treated as a gun user and needs a
                // bullet set.
                Check(p.Weapon == "Melee" || p.Bullet != Undefined, p.Name + ": a gun without a bullet");
                foreach (string reward in new[] { p.Reward1, p.Reward2, p.Reward3, p.Reward4, p.Reward5 })
                {
                    Reward(reward, p.Name + " Reward");
                    // Enemy drops may not be Coin or Exp packs, because the dictionaries list an
                    // enemy's rewards as items.
                    Check(!reward.StartsWith("Coin ") && !reward.StartsWith("Exp "), p.Name + ": the dictionaries show " + reward + " as an item");
                }
            }
            foreach (DataSheetSceneLevel.Param p in scenes)
            {
                Gate gate = data.GetAccessCity(p.Name);
                // Scene name to Gate and back must give the same name.
                Check(data.GetSceneNameFromGate(gate) == p.Name, p.Name + ": not the scene of a Gate");
                Check(p.Type == "COUNTRY" || p.Type == "FIELD" || p.Type == "MINE", p.Name + ": Type " + p.Type);
                // Only mines have floors; a mine needs at least two, and each floor index from 0
                // to floors-1 must have a row whose Floor matches and whose width and height are
                // odd.
                int floors = p.Type == "MINE" ? data.GetMaxFloors(gate) : 0;
                Check(p.Type != "MINE" || floors > 1, p.Name + ": a mine of " + floors + " floors");
                for (int i = 0; i < floors; i++)
                {
                    DataSheetMine.Param mine = data.GetMineData(gate, i);
                    Check(mine != null && mine.Floor == i && mine.Width % 2 == 1 && mine.Height % 2 == 1, p.Name + ": floor " + i);
                }
            }
            foreach (DataSheetMine.Param p in data.sheetMine.sheets[0].list)
            {
                // Mine rows are named after their scene plus a two-digit suffix; stripping the
                // last two digits gives the scene, so NAME03 becomes NAME.
                Place(Regex.Replace(p.Name, @"\d\d$", ""), p.Name);
                // Space-separated lists: each token must be a mineral item or a known enemy, and a
                // doubled space would give an empty token that is reported.
                p.Minerals.Split(' ').ToList().ForEach(m => Item(m, p.Name, ItemCategory.MINERAL));
                p.Enemies.Split(' ').ToList().ForEach(e => Monster(e, p.Name));
                Monster(p.Boss, p.Name);
            }
            foreach (DataSheetField.Param p in data.sheetField.sheets[0].list)
            {
                // Reaching the field through its Gate must return this very row, so a second field
                // on the same Gate fails here.
                Check(data.GetFieldData(data.GetAccessCity(p.Name)) == p, p.Name + ": not found by its Gate");
                p.Minerals.Split(' ').ToList().ForEach(m => Item(m, p.Name, ItemCategory.MINERAL));
                p.Enemies.Split(' ').ToList().ForEach(e => Monster(e, p.Name));
                Monster(p.Boss, p.Name);
            }

            // Quests, buildings, factories, pets, donations, and the player of a new install.
            foreach (DataSheetQuest.Param p in data.sheetQuest.sheets[0].list)
            {
                Place(p.Country, p.Quester);
                // && binds tighter than ||: GiveMineral needs a known item, GiveCoin always
                // passes, ClearMine needs a place with floors, and any other type fails.
                bool known = p.Type == "GiveMineral" ? data.GetItemData(p.Object) != null
                    : p.Type == "GiveCoin" || p.Type == "ClearMine" && data.GetMaxFloors(data.GetAccessCity(p.Object)) > 0;
                Check(known, p.Quester + ": " + p.Type + " " + p.Object);
                new[] { p.Reward1, p.Reward2, p.Reward3 }.ToList().ForEach(r => Reward(r, p.Quester));
                Check(p.RewardFactory == Undefined || data.GetFactory(p.RewardFactory) != null, p.Quester + ": no factory " + p.RewardFactory);
            }
            string[] buildings =
            {
                "GuestHouse", "MinerBank", "SpaceCraftCenter", "ChangeCharacterCenter", "MineralStockMarket", "TaxiEngineer", "MedicalCenter"
            };
            foreach (string building in buildings)
            {
                DataSheetBuilding.Param p = data.GetBuildingData(building);
                Check(p != null, "no building " + building);
                // The null-conditional reads let a missing building be reported once above without
                // throwing here; absent requirements are skipped.
                new[] { p?.Required1, p?.Required2, p?.Required3 }.Where(r => r != null).ToList().ForEach(r => Pack(r, building));
            }
            foreach (DataSheetFactory.Param p in data.sheetFactory.sheets[0].list)
            {
                Item(p.Mineral, p.FactoryName);
                Place(p.Location, p.FactoryName);
                // Minimum rate above zero, starting rate not below it, starting stock above zero
                // and not above the maximum.
                Check(p.RateMin > 0 && p.RateInit >= p.RateMin && p.StockInit > 0 && p.StockMax >= p.StockInit, p.FactoryName + ": rates and stocks");
            }
            foreach (DataSheetPet.Param p in data.sheetPet.sheets[0].list)
            {
                // Pets are looked up as enemies, so each pet needs an enemy row of the same name.
                Monster(p.Name, "Pet");
                Check(p.Skill == "Attack" || p.Skill == "MissileAttack" || p.Skill == "Heal", p.Name + ": Skill " + p.Skill);
                Pack(p.RequiredMineral, p.Name);
            }
            data.sheetDonate.sheets[0].list.ForEach(p => Item(p.Reward, "Donate " + p.Donate));
            foreach (string name in equipped)
            {
                // A null name is shown as null in the message.
                Check(name == Undefined || data.GetItemData(name) != null, "playerData holds " + (name ?? "null"));
            }

            // Every item name spelled out in the code, and every key that the code asks for or builds from names.
            string[] code = Directory.GetFiles(SourceFolder(), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray();
            // Takes literal names passed to GetItemData or GetItemDataViaDictionary, and the first
            // word of literals such as "Coal 3" passed to Add.
            foreach (string name in Matches(code, @"GetItemData(?:ViaDictionary)?\s*\(\s*""(\w+)""\s*\)|\.Add\s*\(\s*""(\w+) \d+""\s*\)"))
            {
                Item(name, "the code");
            }
            // Keys passed as literals to the translation calls, the second argument of
            // SetReservedValue, and the argument of ShowResult or ShowResultPanel.
            var keys = new List<string>(Matches(code, @"(?:GetTranslation|ShowTranslationMessage)\s*\(\s*""(\w+)""\s*[,)]"
                + @"|SetReservedValue\s*\(\s*\w+\s*,\s*""(\w+)""|ShowResult(?:Panel)?\s*\(\s*""(\w+)""\s*\)"));
            // Keys the code builds from a prefix and a number: Intro0 to Intro6, Quality0 to
            // Quality2, and both reset questions numbered 1 to 5.
            keys.AddRange(Enumerable.Range(0, 7).Select(i => "Intro" + i).Concat(Enumerable.Range(0, 3).Select(i => "Quality" + i)));
            keys.AddRange(Enumerable.Range(1, 5).SelectMany(i => new[] { "ResetCharacterQuestion" + i, "ResetStatQuestion" + i }));
            // Names from the data are keys too: items and their access scenes, enemies, scenes and
            // their locations, and buildings and questers with their Progress and Complete
            // variants.
            keys.AddRange(data.items.Select(i => i.name).Concat(data.items.Select(i => data.GetSceneNameFromGate(i.accessCity))));
            keys.AddRange(data.sheetEnemy.sheets[0].list.Select(p => p.Name).Concat(scenes.SelectMany(p => new[] { p.Name, p.Location })));
            keys.AddRange(data.sheetBuilding.sheets[0].list.SelectMany(p => new[] { p.Building, p.Building + "Progress", p.Building + "Complete" }));
            keys.AddRange(data.sheetQuest.sheets[0].list.SelectMany(p => new[] { p.Quester, p.Quester + "Progress", p.Quester + "Complete", p.Country }));
            keys.AddRange(data.sheetFactory.sheets[0].list.SelectMany(p => new[] { p.FactoryName, p.Location }));
            keys.AddRange(new[] { "MyHome", "Tutorial" });
            foreach (string language in new[] { "English", "Korean" })
            {
                data.configData.language = language;
                // An empty translation counts as missing; setting configData.language before the
                // loop is how each language is checked in turn.
                foreach (string key in keys.Distinct().Where(k => data.GetTranslation(k).Length == 0))
                {
                    problems.Add("no " + language + " text for " + key);
                }
            }

            // One assertion lists every collected problem, each on its own line.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }

        /// <summary>
        /// Each alternative of a pattern has one group, so the first successful group after group 0
        /// is the captured name; duplicates across files are dropped.
        /// </summary>
        static IEnumerable<string> Matches(string[] code, string pattern)
        {
            return code.SelectMany(text => Regex.Matches(text, pattern))
                .Select(m => m.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value)
                .Distinct();
        }

        static string SourceFolder()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries until a folder holds src/Assembly-CSharp.csproj;
            // past the root the folder becomes null and the assertion fails.
            while (folder != null && !File.Exists(Path.Combine(folder.FullName, "src", "Assembly-CSharp.csproj")))
            {
                folder = folder.Parent;
            }
            Assert.NotNull(folder);
            return Path.Combine(folder.FullName, "src");
        }
    }
}
