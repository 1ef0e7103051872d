/*
 * Checks the city's stores by buying, selling, crafting, melting and recycling, then compares coin
 * and item amounts in DataManager, the listed slots and saved PlayerPrefs keys. Enter builds each
 * run as a new miner at home, loads CentralAsia and only then sets coin and item amounts, so the
 * values passed in are the ones each test starts from. Slots reads the item names of a panel's
 * visible slots in order, Increase clicks a viewer's increase button a given number of times and
 * Interactable reads a button's state. Several expected coin values are written as sums so the
 * per-item rates can be read off them.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    // The city's stores, reached from a new game: the tutorial skipped to home, then the city loaded as the world map does.
    public class StoreTests
    {
        static GameRun Enter(double coin, params (string Name, int Amount)[] items)
        {
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            run.Do("tap SceneController.LoadScene CentralAsia", "wait 3");
            DataManager.Instance.playerData.coin = coin;
            foreach (var item in items)
            {
                Item(item.Name).amount = item.Amount;
            }
            return run;
        }

        static string[] Slots(string panel)
        {
            Transform slots = Shell.Find(panel + "/scrollViewTransform").transform;
            // Inactive children are skipped, so only the slots a player can see are named, in
            // their order under the scroll view.
            return Enumerable.Range(0, slots.childCount).Select(slots.GetChild).Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetComponent<SlotDefault>().GetItemData().name).ToArray();
        }

        // Raises the amount of the exchange viewer at PATH by its increase button.
        static void Increase(GameRun run, string viewer, int times)
        {
            // One click per step; the melting test asks for 6 against a maximum of 4 to show the
            // cap holds.
            for (int i = 0; i < times; i++)
            {
                run.Do("click " + viewer + "/information/IncreaseButton");
            }
        }

        static bool Interactable(string path)
        {
            return Shell.Find(path).GetComponent<Button>().interactable;
        }

        [Fact]
        public void TheWeaponStoreRefusesTooLittleCoinThenSellsTheSwordForItsPrice()
        {
            using (GameRun run = Enter(0))
            {
                // Slot 1 is IronSword, the second entry in the list asserted next.
                run.Do("click WEAPON_STORE", "wait 3", "click BuyPanel/scrollViewTransform/1");
                Assert.Equal(new[] { "WoodStick", "IronSword", "Pistol", "Rifle" }, Slots("BuyPanel"));
                // With 0 coins the viewer reports Not possible and disables buying.
                Assert.Equal(("Not possible", false), (run.Text("BuyPanel/buyingViewer/buyableText"), Interactable("BuyPanel/buyingViewer/buyButton")));
                DataManager.Instance.playerData.coin = 5000;
                // After coin is raised to 5000 the viewer is closed and the sword chosen again
                // before buying.
                run.Do("click BuyPanel/buyViewer/CloseButton", "click BuyPanel/scrollViewTransform/1", "click BuyPanel/buyingViewer/buyButton", "wait 5");
                // The sword costs 2000: 5000 becomes 3000, shown as 3,000 with a separator in both
                // the store and the coin viewer.
                Assert.Equal((3000d, 1), (DataManager.Instance.playerData.coin, Item("IronSword").amount));
                Assert.Equal(("3,000", "3,000"), (run.Text("BuyPanel/coinAmountText"), run.Text("CoinViewer/coinAmountText")));
                // Once owned, the sword's slot can no longer be clicked.
                Assert.False(Interactable("BuyPanel/scrollViewTransform/1"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMineralStoreSellsAnAmountThenSellsAllButTheLockedMineral()
        {
            using (GameRun run = Enter(0, ("Coal", 30), ("Iron", 20), ("Rock", 12)))
            {
                // Slot 0 is Coal; accepting it opens the exchange viewer.
                run.Do("click MINERAL_STORE", "wait 3", "click SellPanel/scrollViewTransform/0", "click SellPanel/mineralViewer/acceptButton");
                Increase(run, "SellPanel/exchangeViewer", 2);
                run.Do("click SellPanel/exchangeViewer/confirmButton", "wait 3");
                // Two coal sell for 10, so 5 coins each: coin 0 to 10, coal 30 to 28.
                Assert.Equal((10d, 28), (DataManager.Instance.playerData.coin, Item("Coal").amount));
                // Lock mode on, Iron chosen as slot 1, then sell all, which first asks through a
                // warning viewer.
                run.Do("click SellPanel/lockButton", "click SellPanel/scrollViewTransform/1", "click SellPanel/sellAllButton");
                Assert.True(Shell.Find("SellPanel/sellWarningViewer").activeSelf);
                run.Do("click SellPanel/sellWarningViewer/OnAcceptSellAllMinerals");
                // Sell all takes every unlocked mineral: 28 coal at 5 and 12 rock at 3 add 176 to
                // the 10 already earned, 186 in all, while the locked 20 iron stay.
                Assert.Equal((10d + 28 * 5 + 12 * 3, 0, 20), (DataManager.Instance.playerData.coin, Item("Coal").amount, Item("Iron").amount));
                // Only the locked Iron remains listed, and its lock is saved under IronLocked.
                Assert.Equal(new[] { "Iron" }, Slots("SellPanel"));
                Assert.Equal(1, PlayerPrefs.GetInt("IronLocked"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheCraftStoresSortTheirRecipesRefuseAMissingMineralAndCraftWithinCoinAndStockAndTheGuestHouseCraftsAll()
        {
            using (GameRun run = Enter(5000, ("Coal", 30), ("Iron", 20)))
            {
                run.Do("click CRAFT_SWORD_STORE", "wait 3");
                // The sword store lists only these two recipes, in this order.
                Assert.Equal(new[] { "WoodStick", "IronSword" }, Slots("CrafterPanel"));
                run.Do("click CrafterPanel/BackButton", "click CRAFT_ARMOR_STORE", "wait 4", "click CrafterPanel/scrollViewTransform/0");
                // The first armor recipe needs a mineral that is not in stock, so crafting is
                // refused.
                Assert.Equal(("Not possible", false), (run.Text("CrafterPanel/craftingViewer/craftableText"), Interactable("CrafterPanel/craftingViewer/craftButton")));
                run.Do("click CrafterPanel/BackButton", "click CRAFT_MINERAL_STORE", "wait 4");
                // The mineral recipes come out in alphabetical order.
                Assert.Equal(new[] { "Briquette", "Glass", "Screw", "Steel", "Wire" }, Slots("CrafterPanel"));
                // Slot 3 is Steel, the fourth name above.
                run.Do("click CrafterPanel/scrollViewTransform/3", "click CrafterPanel/craftingViewer/craftButton");
                // The maximum is the tightest limit: iron 20 at 3 each allows 6, coal 30 at 2
                // allows 15, coin 5000 at 50 allows 100.
                Assert.Equal("6", run.Text("CrafterPanel/exchangeViewer/maxText"));
                Increase(run, "CrafterPanel/exchangeViewer", 2);
                run.Do("click CrafterPanel/exchangeViewer/confirmButton", "wait 3");
                // Two steel cost 100 coin, 6 iron and 4 coal.
                Assert.Equal((4900d, 2, 14, 26), (DataManager.Instance.playerData.coin, Item("Steel").amount, Item("Iron").amount, Item("Coal").amount));

                // The guest house is enabled through its saved key before the Kingdom is loaded.
                PlayerPrefs.SetInt("GuestHouse", 1);
                run.Do("click CrafterPanel/BackButton", "tap SceneController.LoadScene Kingdom", "wait 3", "click GuestHouse", "wait 5", "click BuildingPanel/acceptButton");
                // The guest house lists every mineral item that has input minerals, counted
                // straight from DataManager.
                Assert.Equal(DataManager.Instance.items.Count(i => i.category == ItemCategory.MINERAL && i.InMinerals.Count > 0), Slots("CrafterPanel").Length);
                run.Do("click CrafterPanel/craftableViewButton");
                // The craftable view keeps only recipes the current stock and coin allow.
                Assert.Equal(new[] { "Briquette", "Screw", "Steel" }, Slots("CrafterPanel"));
                run.Do("click CrafterPanel/scrollViewTransform/1", "click CrafterPanel/craftingViewer/craftButton");
                Increase(run, "CrafterPanel/exchangeViewer", 1);
                run.Do("click CrafterPanel/exchangeViewer/confirmButton", "wait 3");
                // One screw costs 10 coin and 1 iron: 4900 to 4890 and 14 to 13.
                Assert.Equal((4890d, 1, 13), (DataManager.Instance.playerData.coin, Item("Screw").amount, Item("Iron").amount));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMeltingStoreMeltsNoMoreThanTheCoinPaysForAndGivesTheSureOutputThenMeltsAll()
        {
            using (GameRun run = Enter(23, ("Coal", 30)))
            {
                run.Do("click MELTING_STORE", "wait 3", "click MeltingPanel/scrollViewTransform/0", "click MeltingPanel/mineralViewer/acceptButton");
                // Six clicks against 23 coins: at 5 coins a coal only 4 are affordable, so both
                // the maximum and the amount stop at 4.
                Increase(run, "MeltingPanel/exchangeViewer", 6);
                Assert.Equal(("4", "4"), (run.Text("MeltingPanel/exchangeViewer/maxText"), run.Text("MeltingPanel/exchangeViewer/amountText")));
                run.Do("click MeltingPanel/exchangeViewer/confirmButton", "wait 3");
                // Four coal cost 20 of the 23 coins and give 4 briquettes; iron is a chance output
                // between 0 and 4.
                Assert.Equal((3d, 26, 4), (DataManager.Instance.playerData.coin, Item("Coal").amount, Item("Briquette").amount));
                Assert.InRange(Item("Iron").amount, 0, 4);
                DataManager.Instance.playerData.coin = 1000;
                // Melt all takes the remaining 26 coal for 130 coins, 1000 to 870, ending with 30
                // briquettes.
                run.Do("click MeltingPanel/OnMeltAllItemButtonClick", "click MeltingPanel/meltAllPanel/OnMeltAllConfirmButtonClick");
                Assert.Equal((870d, 0, 30), (DataManager.Instance.playerData.coin, Item("Coal").amount, Item("Briquette").amount));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheMeltingStoreMeltsAllButAMineralLockedInPlaceWhenTheCoinPaysForTheRest()
        {
            using (GameRun run = Enter(150, ("Coal", 30), ("Rock", 12)))
            {
                // Lock mode on, Rock locked as slot 1, lock mode off again.
                run.Do("click MELTING_STORE", "wait 3", "click MeltingPanel/lockButton", "click MeltingPanel/scrollViewTransform/1", "click MeltingPanel/lockButton");
                run.Do("click MeltingPanel/OnMeltAllItemButtonClick", "click MeltingPanel/meltAllPanel/OnMeltAllConfirmButtonClick");
                // 150 coins cover exactly the 30 coal at 5 each; the locked 12 rock are left
                // untouched.
                Assert.Equal((0d, 0, 30, 12), (DataManager.Instance.playerData.coin, Item("Coal").amount, Item("Briquette").amount, Item("Rock").amount));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheRecycleStoreTurnsAnUnequippedSwordIntoCoinAndMinerals()
        {
            using (GameRun run = Enter(0, ("IronSword", 1)))
            {
                run.Do("click RECYCLE_STORE", "wait 3");
                // Slot 0, the WoodStick, cannot be chosen for recycling.
                Assert.False(Interactable("RecyclePanel/scrollViewTransform/0"));
                run.Do("click RecyclePanel/scrollViewTransform/1", "click RecyclePanel/recycleViewer/sellButton");
                Increase(run, "RecyclePanel/reycleExchanger", 1);
                run.Do("click RecyclePanel/reycleExchanger/confirmButton", "wait 3");
                // One sword gives 1400 coins, 7 iron and 3 coal, leaving only WoodStick listed.
                Assert.Equal((1400d, 0, 7, 3), (DataManager.Instance.playerData.coin, Item("IronSword").amount, Item("Iron").amount, Item("Coal").amount));
                Assert.Equal(new[] { "WoodStick" }, Slots("RecyclePanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
