/*
 * Drives the miner's bag menu with scripted clicks and key presses on a GameRun, then checks the
 * slots, item viewers, stats, equipped models and PlayerPrefs. Each test starts from the title
 * screen or from AtHome. AtHome begins a new game and writes item amounts straight into
 * DataManager's item data, so the bag lists those items without buying or mining them. Slots and
 * Texts read the UI back as strings, and most tests end by checking that the log has no
 * "[exception]" line.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BagTests
    {
        // The HUD's button that opens the miner's menu, and the menu's buttons.
        public const string OpenMenu = "click HudManager/menuGroup/normalHudGroup/OnMinerOpenButtonClick";
        /// <summary>
        /// Ends in a slash so a test can append one of the menu's click methods, as in Menu +
        /// "OnBagButtonClick".
        /// </summary>
        public const string Menu = "click GameManager/minerBagPanel/";

        // The shown slots, each as its texts.
        static string[] Slots()
        {
            // Inactive children of the scroll view are skipped, so a slot that exists but is
            // hidden doesn't count. Empty texts are dropped before joining, which is why an
            // unequipped sword reads "Iron Sword Sword 2" and the equipped one "Wood Stick Sword
            // Equipped 1".
            Transform slots = GameManager.Instance.bagPanel.scrollViewTransform;
            return Enumerable.Range(0, slots.childCount).Select(slots.GetChild).Where(t => t.gameObject.activeSelf)
                .Select(t => string.Join(" ", t.GetComponentsInChildren<Text>().Select(x => x.text).Where(x => x.Length > 0))).ToArray();
        }

        static string[] Texts(string path)
        {
            // Unlike Slots, this keeps empty strings, so a viewer's expected texts can hold ""
            // where a field is blank.
            return Host.Shell.Find(path).GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        // A new game at home (the tutorial skipped), owning two of each item named.
        static GameRun AtHome(params string[] owned)
        {
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            foreach (string name in owned)
            {
                // Each named item is set to exactly two, which is the "2" that the slot and viewer
                // assertions expect; the run has already reached home when the amounts are
                // written.
                DataManager.Instance.GetItemData(name).amount = 2;
            }
            return run;
        }

        [Fact]
        public void TheMineralBagSortsByNameAndByPrice()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/OnMinerButtonClick", "wait 3");
                // Takes the first four minerals with a price above zero, in data order, and gives
                // each five, so every slot reads as its alias followed by " 5".
                ItemData[] minerals = DataManager.Instance.items.Where(i => i.category == ItemCategory.MINERAL && i.price > 0).Take(4).ToArray();
                foreach (ItemData mineral in minerals)
                {
                    mineral.amount = 5;
                }
                run.Do(OpenMenu, Menu + "OnMineralButtonClick", "click BagPanel/mineralMenu/mineralSortNameButton");
                // Every expected string ends in the same " 5", so sorting them by the current
                // culture gives the order of the aliases alone.
                Assert.Equal(minerals.Select(m => m.itemAlias + " 5").OrderBy(a => a, System.StringComparer.CurrentCulture), Slots());
                run.Do("click BagPanel/mineralMenu/mineralSortPriceButton");
                Assert.Equal(minerals.OrderBy(m => m.price).Select(m => m.itemAlias + " 5"), Slots());
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheBagsTabsListTheOwnedItemsByPriceWithAmountsAndAnEmptyTabShowsNone()
        {
            using (GameRun run = AtHome("Katana", "IronSword", "Rifle", "Pistol"))
            {
                run.Do(OpenMenu, Menu + "OnBagButtonClick");
                // The starting Wood Stick has an amount of one and carries the Equipped label; the
                // two owned swords follow with two each.
                Assert.Equal(new[] { "Wood Stick Sword Equipped 1", "Iron Sword Sword 2", "Katana Sword 2" }, Slots());
                run.Do("click BagPanel/equipmentMenu/gunButton");
                Assert.Equal(new[] { "Pistol Gun 2", "Rifle Gun 2" }, Slots());
                run.Do("click BagPanel/equipmentMenu/helmetButton");
                // An empty tab still sets its title but leaves no active slot, so the count is
                // zero.
                Assert.Equal(("Helmets", 0), (run.Text("BagPanel/title"), Slots().Length));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ASlotTapShowsItsItemInTheMatchingViewerUntilClosed()
        {
            using (GameRun run = AtHome("SteelArmor", "Coal"))
            {
                run.Do(OpenMenu, Menu + "OnBagButtonClick", "click BagPanel/equipmentMenu/armorButton", "click BagPanel/scrollViewTransform/0");
                Assert.Equal(new[] { "Steel Armor", "", "20", "0%", "+60", "10%" }, Texts("SlotViewer/ViewerArmor"));
                run.Do("click SlotViewer/ViewerArmor/CancelButton", Menu + "OnMineralButtonClick", "click BagPanel/scrollViewTransform/0");
                Assert.Equal(new[] { "Coal", "2", "5", "Briquette(1), Iron Ore(?)" }, Texts("SlotViewer/ViewerMineral"));
                run.Do("click SlotViewer/ViewerMineral/CancelButton");
                // GetComponentsInChildren includes the object's own Transform, so a lone
                // "SlotViewer" means no viewer remains among the children it returns.
                Assert.Equal(new[] { "SlotViewer" }, Host.Shell.Find("SlotViewer").GetComponentsInChildren<Transform>().Select(t => t.name));
            }
        }

        [Fact]
        public void EquippingMarksTheSlotChangesTheStatsPutsTheModelInHandAndIsSaved()
        {
            using (GameRun run = AtHome("Drill", "Rifle"))
            {
                PlayerData player = DataManager.Instance.playerData;
                HandsController hands = GameManager.Instance.player.hands;
                // These are the stats with the starting equipment; equipping the Drill and the
                // Rifle must raise them to 57 and 23.
                Assert.Equal((11, 7), (player.tMining, player.tDamage));
                // Slot 1 of the tools tab is the Drill, because the starting Wood Pickax stays in
                // slot 0, as the next assertion shows.
                run.Do(OpenMenu, Menu + "OnBagButtonClick", "click BagPanel/equipmentMenu/toolButton", "click BagPanel/scrollViewTransform/1", "click SlotViewer/ViewerTool/equipButton");
                Assert.Equal(new[] { "Wood Pickax 1", "Drill Equipped 2" }, Slots());
                run.Do("click SlotViewer/ViewerTool/CancelButton", "click BagPanel/equipmentMenu/gunButton", "click BagPanel/scrollViewTransform/0", "click SlotViewer/ViewerWeapon/equipButton");
                Assert.Equal((57, 23, "Drill(Clone)", "Rifle(Clone)"), (player.tMining, player.tDamage, hands.equippedTool.name, hands.equippedGun.name));
                run.Do("key Escape", "key Escape", "key Escape", "key Escape", "wait 1", "click DialogPanel/AcceptButton", "wait 1");
                // The last gun equipped is also the saved weapon, so EquipWeapon and EquipGun both
                // hold Rifle.
                Assert.Equal(("Drill", "Rifle", "Rifle"), (PlayerPrefs.GetString("EquipTool"), PlayerPrefs.GetString("EquipWeapon"), PlayerPrefs.GetString("EquipGun")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheHudsGunSlotOpensTheGunPickerThenTheSlotsSwitchTheWeaponInHand()
        {
            using (GameRun run = AtHome("Pistol"))
            {
                run.Do("click HudManager/gunButton");
                // Opening the bag from the HUD lands on the gun tab, showing the title "Guns" and
                // the one owned gun.
                Assert.Equal("Guns Pistol Gun 2", run.Text("BagPanel/title") + " " + string.Join(" ", Slots()));
                run.Do("click BagPanel/scrollViewTransform/0", "click SlotViewer/ViewerWeapon/equipButton", "key Escape", "key Escape", Menu + "OnMinerCloseButtonClick");
                Assert.Equal("Pistol", Host.Shell.Find("HudManager/gunButton/gunSlot").GetComponent<Image>().sprite.name);
                run.Do("click HudManager/swordButton");
                // The sword slot puts the starting WoodStick back in hand, and the gun slot then
                // switches the weapon back to the Pistol.
                Assert.Equal(("WoodStick", "WoodStick(Clone)"), (DataManager.Instance.playerData.weapon, GameManager.Instance.player.hands.equippedSword.name));
                run.Do("click HudManager/gunButton");
                Assert.Equal("Pistol", DataManager.Instance.playerData.weapon);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheBackKeyClosesTheOpenViewerFirstThenTheBag()
        {
            using (GameRun run = AtHome())
            {
                run.Do(OpenMenu, Menu + "OnBagButtonClick", "click BagPanel/scrollViewTransform/0", "key Escape");
                // The first Escape closes only the viewer and leaves the bag open; the second
                // closes the bag but leaves the miner's menu behind it open.
                Assert.Equal((false, true), (Object.FindObjectOfType<SlotViewer>().isViewerOpened, GameManager.Instance.bagPanelObject.activeSelf));
                run.Do("key Escape");
                Assert.Equal((false, true), (GameManager.Instance.bagPanelObject.activeSelf, GameManager.Instance.minerBagPanel.activeSelf));
            }
        }
    }
}
