/*
 * Exercises the Kingdom's buildings and services by driving a GameRun with scripted clicks, waits,
 * key presses and typed text. Each test then checks coin, item amounts, PlayerPrefs keys, panel
 * texts, which scenes are loaded and the lines the run logs. Kingdom sets up most tests: it starts
 * a new miner at home, can mark one building as built through its PlayerPrefs key before the
 * Kingdom scene loads, and only after the load writes the coin and items the test needs. The last
 * three tests start from the title screen instead. Item and Loaded come from GameRun through the
 * static using.
 */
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
    // The Kingdom's buildings and services, reached from a new game: the tutorial skipped, then the Kingdom loaded as the world map does.
    public class BuildingTests
    {
        /// <summary>
        /// built names a PlayerPrefs key that is set to 1 before the load, so the Kingdom opens
        /// with that building already standing; null leaves every building unbuilt.
        /// </summary>
        static GameRun Kingdom(double coin, string built, params (string Name, int Amount)[] items)
        {
            var run = new GameRun();
            run.Do(GameRun.NewMinerAtHome);
            if (built != null)
            {
                PlayerPrefs.SetInt(built, 1);
            }
            run.Do("tap SceneController.LoadScene Kingdom", "wait 3");
            // Coin and items are written after the load and its three-second wait, and each listed
            // amount replaces the item's amount rather than adding to it.
            DataManager.Instance.playerData.coin = coin;
            foreach (var item in items)
            {
                Item(item.Name).amount = item.Amount;
            }
            return run;
        }

        static double Coin
        {
            get { return DataManager.Instance.playerData.coin; }
        }

        [Fact]
        public void ABuildingIsRefusedWhileShortThenBuiltStandsInTheKingdomAndOpensItsService()
        {
            // 49,999 is one coin short of the 50,000 the panel lists, so accept stays disabled.
            // With exactly 50,000, building spends all the coin and the ten Gold and ten Steel,
            // leaving (1, 0, 0, 0).
            using (GameRun run = Kingdom(49999, null, ("Gold", 10), ("Steel", 10)))
            {
                run.Do("click MinerBank", "wait 5");
                Assert.Equal("Coin +50,000 / Gold +10 / Steel +10", run.Text("BuildingPanel/rewardText"));
                Assert.False(Shell.Find("BuildingPanel/acceptButton").GetComponent<Button>().interactable);
                DataManager.Instance.playerData.coin = 50000;
                run.Do("click MinerBank", "wait 5", "click BuildingPanel/acceptButton");
                Assert.Equal((1, 0d, 0, 0), (PlayerPrefs.GetInt("MinerBank"), Coin, Item("Gold").amount, Item("Steel").amount));
                run.Do("tap SceneController.LoadScene Kingdom", "wait 3");
                // After a reload, the built bank's inner MinerBank object is inactive, while the
                // unbuilt GuestHouse's inner object is still active.
                Assert.False(Shell.Find("MinerBank/MinerBank").activeSelf);
                Assert.True(Shell.Find("GuestHouse/GuestHouse").activeSelf);
                run.Do("click MinerBank", "wait 5", "click BuildingPanel/acceptButton", "wait 2");
                // Once the bank is built, accepting the same building panel loads the bank's own
                // scene.
                Assert.True(Loaded("UIBankPanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheBankKeepsADepositAndPaysAWithdrawalBack()
        {
            using (GameRun run = Kingdom(100, "MinerBank"))
            {
                run.Do("click MinerBank", "wait 5", "click BuildingPanel/acceptButton", "wait 2");
                // Two Increase clicks on deposit and one Decrease click on withdraw leave a net
                // deposit of one coin: 100 becomes 99, saved as the string "1" and shown as "$1".
                run.Do("click BankPanel/depositButton", "click BankPanel/casherPanel/IncreaseButton", "click BankPanel/casherPanel/IncreaseButton", "click BankPanel/casherPanel/acceptButton");
                run.Do("click BankPanel/withdrawButton", "click BankPanel/casherPanel/DecreaseButton", "click BankPanel/casherPanel/acceptButton");
                Assert.Equal((99d, "1", "$1"), (Coin, PlayerPrefs.GetString("DepositCoin"), run.Text("BankPanel/balanceText")));
                run.Do("click BankPanel/ExitButton", "wait 1");
                Assert.False(Loaded("UIBankPanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheBankKeepsEveryCoinOfABalanceOverTenMillion()
        {
            using (GameRun run = Kingdom(100, "MinerBank"))
            {
                // The balance is stored as a string and preset before the bank opens. Adding two
                // gives 20,000,003, which is above 2^24 = 16,777,216, the point past which a float
                // can't hold every integer, so the exact string shows that no coin was rounded
                // away.
                PlayerPrefs.SetString("DepositCoin", "20000001");
                run.Do("click MinerBank", "wait 5", "click BuildingPanel/acceptButton", "wait 2");
                run.Do("click BankPanel/depositButton", "click BankPanel/casherPanel/IncreaseButton", "click BankPanel/casherPanel/IncreaseButton", "click BankPanel/casherPanel/acceptButton");
                Assert.Equal((98d, "20000003", "$20,000,003"), (Coin, PlayerPrefs.GetString("DepositCoin"), run.Text("BankPanel/balanceText")));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheSpaceCraftCenterBuildsTheSpaceshipFromItsParts()
        {
            // The rocket and meat amounts and the 990,000,000 coins are exactly what the craft
            // takes, since all three read zero afterwards.
            var parts = new[] { ("SpaceCraft", 1), ("SpaceCraftRocket", 2), ("SpaceCraftOilTank", 1), ("Oxygen", 1000), ("Meat", 2000), ("AutoPilot", 1), ("AlienBaseMap", 1), ("AlienMineral", 500), ("OxygenMask", 300) };
            using (GameRun run = Kingdom(990000000, "SpaceCraftCenter", parts))
            {
                run.Do("click SpaceCraftCenter", "wait 5", "click BuildingPanel/acceptButton", "wait 2");
                // Row 1 of the parts list shows the owned amount over the required amount, and
                // with the amounts above it reads "2/2".
                Assert.Equal("2/2", run.Text("SpaceCraftPanel/scrollViewTransform/1/itemRequireText"));
                run.Do("click SpaceCraftPanel/craftButton", "click SpaceCraftPanel/craftSpaceshipPanel/AcceptButton");
                Assert.Equal((1, 0d, 0, 0), (PlayerPrefs.GetInt("SpaceShip"), Coin, Item("SpaceCraftRocket").amount, Item("Meat").amount));
                Assert.True(Shell.Find("SpaceCraftPanel/launchPanel").activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheStockMarketSellsMineralsAtItsPricesThenTakesNoOrderUntilItsNextTime()
        {
            using (GameRun run = Kingdom(100000000, "MineralStockMarket"))
            {
                run.Do("click MineralStockMarket", "wait 5", "click BuildingPanel/acceptButton", "click MineralMarketPanel/Slot1");
                MineralMarketSlot slot = Shell.Find("MineralMarketPanel/Slot1").GetComponent<MineralMarketSlot>();
                int amount = slot.itemData.amount;
                string increase = "click MineralMarketPanel/exchanger/information/IncreaseButton";
                run.Do(increase, increase, "click MineralMarketPanel/exchanger/confirmButton", "wait 3");
                // Two Increase clicks buy two units, so coin drops by twice the slot's buy price
                // and the mineral's amount rises by two.
                Assert.Equal((100000000d - 2 * slot.buyPrice, amount + 2), (Coin, slot.itemData.amount));
                // Three seconds after the sale, the countdown text reads nine minutes and some
                // seconds.
                Assert.StartsWith("The market opens again in\n9m", run.Text("MineralMarketPanel/mineralNextTimePanel/nextAvaliableText"));
                // A second order is logged as a click covered by the next-time panel, and the coin
                // and amount stay as they were after the first order.
                Assert.Contains("covered by mineralNextTimePanel", run.Do("click MineralMarketPanel/Slot1", increase, "click MineralMarketPanel/exchanger/confirmButton", "wait 3"));
                Assert.Equal((100000000d - 2 * slot.buyPrice, amount + 2), (Coin, slot.itemData.amount));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheBackKeyClosesTheOpenScreenAloneAndTheHiddenServicePanelsNeitherShowTheBannerNorUnpause()
        {
            using (GameRun run = Kingdom(0, "GuestHouse"))
            {
                run.Do("click HudManager/menuGroup/autoHealingImage", "wait 1", "click GuestHouse", "wait 5", "click BuildingPanel/acceptButton", "click CrafterPanel/scrollViewTransform/0");
                // The first Escape closes only the slot opened from the crafter panel: the game
                // stays paused with UI open and no banner is shown. The second Escape closes the
                // rest, unpauses the game and shows the banner.
                Assert.DoesNotContain("banner shown", run.Do("key Escape"));
                Assert.True(GameManager.isPaused && GameManager.isUIOpen);
                Assert.Contains("banner shown", run.Do("key Escape"));
                Assert.False(GameManager.isPaused || GameManager.isUIOpen);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheTaxiEngineerBuildsThePersonalTaxiThatCallsTheTrainStation()
        {
            var parts = new[] { ("Tire", 100), ("Leather", 300), ("Screw", 300), ("Steel", 500), ("Thread", 300), ("Wire", 200), ("Glass", 100), ("Rubber", 500), ("DriverLicense", 1) };
            using (GameRun run = Kingdom(0, "TaxiEngineer", parts))
            {
                run.Do("click TaxiEngineer", "wait 5", "click BuildingPanel/acceptButton", "wait 2");
                run.Do("click TaxiEngineerPanel/craftButton", "click TaxiEngineerPanel/craftPanel/AcceptButton", "click TaxiEngineerPanel/launchPanel/CancelLaunchButton", "wait 1");
                // Crafting and then cancelling the launch leaves the taxi built, the tires spent
                // and the engineer's scene unloaded.
                Assert.Equal((1, 0, false), (PlayerPrefs.GetInt("TaxiCompleted"), Item("Tire").amount, Loaded("UITaxiEngineer")));
                run.Do("click HudManager/personalTaxiButton", "wait 1");
                // Once the taxi is built, the HUD's taxi button opens the train station panel.
                Assert.True(Shell.Find("Canvas/trainStationPanel").activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheResearchCraftsMakeBothTechsAndTheMedicalCenterSavesTheEarth()
        {
            var parts = new[] { ("EasterWater", 1), ("AntarcticaTear", 500), ("ArcticTear", 500), ("Oxygen", 3000), ("WaterTank", 500), ("Computer", 600), ("Chip", 1000), ("Wire", 500),
                ("Battery", 500), ("InviolablePledge", 1), ("BacterialBasic", 1), ("BacterialFood", 1), ("BacterialBody", 1), ("BacterialLife", 1), ("MarsSoil", 500), ("MarsSeed", 500), ("Water", 2000) };
            using (GameRun run = Kingdom(0, "MedicalCenter", parts))
            {
                run.Do("click MedicalCenter", "wait 5", "click BuildingPanel/acceptButton", "click MedicalCenterPanel/craftButton");
                // Before the two techs exist, the craft button opens no craft panel.
                Assert.False(Shell.Find("MedicalCenterPanel/craftPanel").activeSelf);
                run.Do("click MedicalCenterPanel/ExitButton", "click PURE_WATER_TECH_NPC", "wait 5", "click DialogPanel/AcceptButton");
                run.Do("click PureWaterCraftPanel/craftButton", "click PureWaterCraftPanel/craftPanel/AcceptButton");
                run.Do("click BACTERIAL_EXTRACT_TECH_NPC", "wait 5", "click DialogPanel/AcceptButton");
                run.Do("click BacterialExtractTechPanel/craftButton", "click BacterialExtractTechPanel/craftPanel/AcceptButton");
                // The two techs together use 2,000 of the 3,000 Oxygen, leaving 1,000.
                Assert.Equal((1, 1, 1000), (Item("PureWaterTech").amount, Item("BacterialExtractTech").amount, Item("Oxygen").amount));
                run.Do("click MedicalCenter", "wait 5", "click BuildingPanel/acceptButton", "click MedicalCenterPanel/craftButton", "click MedicalCenterPanel/craftPanel/AcceptButton");
                // The Earth craft takes the last 1,000 Oxygen and the pure water tech.
                Assert.Equal((1, 0, 0), (Item("SaveTheEarth").amount, Item("PureWaterTech").amount, Item("Oxygen").amount));
                Assert.Equal(DataManager.Instance.GetTranslation("MissionSaveTheEarthComplete"), run.Text("DialogPanel/messageText"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheDragonLabCraftsTheDragonThenChargesItsUpgrade()
        {
            var parts = new[] { ("GemDragonFoot", 1), ("GemRedRing", 1), ("DoctoralDegree", 1), ("GemHorseRideTicket", 1), ("DinoDNA", 300), ("MarsBone", 500), ("Leather", 500), ("Gold", 500), ("FrozenMeat", 500) };
            using (GameRun run = Kingdom(5000000, null, parts))
            {
                run.Do("click DRAGON_LAB", "wait 5", "click DialogPanel/AcceptButton", "wait 2", "click DragonLabPanel/craftButton", "click DragonLabPanel/craftPanel/AcceptButton");
                // The dragon craft spends all 300 DinoDNA and marks the dragon as owned both in
                // dragonData and in PlayerPrefs.
                Assert.Equal((1, 1, 0), (DataManager.Instance.dragonData.hasDragon, PlayerPrefs.GetInt("DragonOwn"), Item("DinoDNA").amount));
                Assert.Equal("$5,000,000", run.Text("DragonLabPanel/upgradePanel/priceText"));
                // The Back key waits out the paid progress.
                run.Do("click DragonLabPanel/craftButton", "wait 0.5", "key Escape", "wait 3");
                int level = DataManager.Instance.dragonData.level;
                // The upgrade takes all 5,000,000 coins whatever its outcome. Level 2 means it
                // succeeded, and the result text must match that outcome.
                Assert.Equal((0d, DataManager.Instance.GetTranslation(level == 2 ? "EnchantSuccess" : "EnchantFail")), (Coin, run.Text("DragonLabPanel/resultPanel/resultText")));
                run.Do("click DragonLabPanel/resultPanel/ResultButton", "click DragonLabPanel/ExitButton", "wait 1");
                Assert.False(Loaded("UIDragonPanel"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheDroneWorkshopSellsTheDroneAndUpgradesIt()
        {
            using (GameRun run = Kingdom(530000, null))
            {
                // Before the drone is bought, the upgrade button isn't shown, and the run logs the
                // refused click.
                Assert.Contains("MineDronePanel/upgradeButton is not shown", run.Do("click MINER_DRONE_PANEL", "wait 5", "click MineDronePanel/upgradeButton"));
                run.Do("click MineDronePanel/purchaseButton");
                // The purchase costs 500,000 of the 530,000 coins, and the next upgrade is priced
                // at the 30,000 left.
                Assert.Equal((30000d, 1, "$30,000"), (Coin, PlayerPrefs.GetInt("MinerDroneOwn"), run.Text("MineDronePanel/upgradePanel/upgradePriceText")));
                run.Do("click MineDronePanel/upgradeButton", "wait 0.5", "key Escape", "wait 3", "click MineDronePanel/resultPanel/ResultButton");
                // Paying the 30,000 upgrade empties the coin and raises the drone to level 2.
                Assert.Equal((0d, 2, "2"), (Coin, PlayerPrefs.GetInt("MinerDroneLevel"), run.Text("MineDronePanel/upgradePanel/levelText")));
                run.Do("click MineDronePanel/BackButton", "wait 1", "click HudManager/menuGroup/MinerDroneButton", "wait 2");
                // Now that a drone is owned, the HUD's drone button reopens the workshop at its
                // upgrade panel.
                Assert.True(Shell.Find("MineDronePanel/upgradePanel").activeSelf);
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void TheDonationCenterTakesCoinUnlocksARewardOnceAndReportsTheTotal()
        {
            using (GameRun run = Kingdom(250000000, null))
            {
                run.Do("click DONATION_CENTER", "wait 5", "click DialogPanel/AcceptButton", "click DonationCenterPanel/centerPanel/DonateButton");
                run.Do("click DonationCenterPanel/dialogPanel/IncreaseButton", "click DonationCenterPanel/dialogPanel/IncreaseButton", "click DonationCenterPanel/dialogPanel/IncreaseButton");
                run.Do("click DonationCenterPanel/dialogPanel/confirmButton", "click DonationCenterPanel/centerPanel/RewardButton");
                // Three Increase clicks donate 200,000,000 of the 250,000,000 coins, and the total
                // is kept in PlayerPrefs as a string.
                Assert.Equal((50000000d, "200000000"), (Coin, PlayerPrefs.GetString("DonationCenter")));
                // At this total the second reward is still incomplete.
                Assert.Equal(DataManager.Instance.GetTranslation("Incompleted"), run.Text("DonationCenterPanel/rewardPanel/scrollViewTransform/1/statusText"));
                int citCoin = Item("CitCoin").amount;
                run.Do("click DonationCenterPanel/rewardPanel/scrollViewTransform/0", "click DonationCenterPanel/rewardPanel/scrollViewTransform/0");
                // Tapping the first reward twice adds five CitCoin only once.
                Assert.Equal((citCoin + 5, DataManager.Instance.GetTranslation("Completed")), (Item("CitCoin").amount, run.Text("DonationCenterPanel/rewardPanel/scrollViewTransform/0/statusText")));
                // The ranking button reports the donated total to the leaderboard under the local
                // player.
                Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: LocalPlayer 200000000", run.Do("click DonationCenterPanel/rewardPanel/BackButton", "click DonationCenterPanel/centerPanel/RankingButton"));
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }

        [Fact]
        public void ShareRatingOpensTheMarketAndReportsTheLevel()
        {
            using (var run = new GameRun())
            {
                // Level is set before the config screen opens, and the rating panel reports it as
                // the score.
                PlayerPrefs.SetInt("Level", 7);
                Assert.Contains("[open url] market://details?id=com.example.app", run.Do("click TitlePanel/OnConfigButtonClick", "click Config/ShareRating/RatingButton"));
                Assert.Contains("score 7 reported to leaderboard YOUR_LEADERBOARD_ID", run.Do("click Config/ShareRating/OnRankingButtonClick"));
            }
        }

        [Fact]
        public void ACouponGrantsItsRewardOnceAndAWrongCodeIsRefused()
        {
            using (var run = new GameRun())
            {
                run.Do("click TitlePanel/CouponButton", "type CouponPanel/inputField election day", "click CouponPanel/AcceptButton");
                // The valid code raises PlayerPotion to 18 and shows its message; entering the
                // same code again is refused and leaves the count at 18.
                Assert.Equal((18, DataManager.Instance.GetTranslation("CouponElectionDay")), (PlayerPrefs.GetInt("PlayerPotion"), run.Text("CouponPanel/messageText")));
                run.Do("type CouponPanel/inputField election day", "click CouponPanel/AcceptButton");
                Assert.Equal((18, DataManager.Instance.GetTranslation("CouponAlreadIssued")), (PlayerPrefs.GetInt("PlayerPotion"), run.Text("CouponPanel/messageText")));
                run.Do("type CouponPanel/inputField free coins", "click CouponPanel/AcceptButton");
                // A code that isn't known gives the wrong-number message.
                Assert.Equal(DataManager.Instance.GetTranslation("CouponNumberWrong"), run.Text("CouponPanel/messageText"));
            }
        }

        [Fact]
        public void TheStoreSampleInitializesAndAnUnpaidPurchaseFails()
        {
            using (var run = new GameRun())
            {
                // A non-consumable that hasn't been bought fails in the store sample.
                Assert.Contains("OnPurchaseFailed: FAIL. Product: 'nonconsumable'", run.Do("load UnityIAPFree", "click Purchaser/BuyNonConsumable"));
                try
                {
                    // The mark lets the same purchase pass. It is set through a static call rather
                    // than on this run, so finally clears it even if the assertion throws.
                    LocalStoreController.MarkBoughtForTest(Purchaser.kProductIDNonConsumable);
                    Assert.Contains("ProcessPurchase: PASS. Product: 'nonconsumable'", run.Do("click Purchaser/BuyNonConsumable"));
                }
                finally
                {
                    LocalStoreController.MarkBoughtForTest(Purchaser.kProductIDNonConsumable, false);
                }
            }
        }
    }
}
