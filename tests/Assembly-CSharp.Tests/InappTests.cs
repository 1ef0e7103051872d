/*
 * Checks in-app purchases from the title screen: a purchase the store has not confirmed grants no
 * coin, sets no flag and shows the failure message, while one marked as bought sets its flag and
 * shows its sold-out mark. MarkBoughtForTest keeps the bought mark in LocalStoreController,
 * outside the run, so the finally block clears it.
 */
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class InappTests
    {
        [Fact]
        public void AnUnpaidPurchaseGrantsNothingAndOnlyAPaymentSetsItsFlag()
        {
            using (var run = new GameRun())
            {
                // Coin is read before any button is clicked, so the equality below shows the
                // billion purchase granted nothing.
                double coin = DataManager.Instance.playerData.coin;
                run.Do("click TitlePanel/InappButton", "click InappPanel/billionButton", "click InappPanel/unlimitedRevivalButton");
                IAPManager iap = IAPManager.Instance;
                Assert.Equal(coin, DataManager.Instance.playerData.coin);
                Assert.False(iap.inappBanner || iap.inappVideo || iap.inappUnlimitedRevival || iap.inappPassiveCoinExp || iap.inappEverydayStat || iap.inappMaxMinerDrone);
                Assert.False(iap.HasReceiptUnlimitedRevival());
                Assert.Equal(DataManager.Instance.GetTranslation("InappPurchaseFailed"), run.Text("InappPanel/inappResultPanel/messageText"));
                try
                {
                    LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableUnlimitedRevival);
                    run.Do("click InappPanel/unlimitedRevivalButton", "click InappPanel/inappResultPanel/OnConfirmButtonClick");
                    Assert.True(iap.inappUnlimitedRevival && Host.Shell.Find("InappPanel/unlimitedRevivalSoldOut").activeSelf);
                    // After the panel closes, clicking a button inside it makes the shell print
                    // "is not shown".
                    Assert.Contains("is not shown", run.Do("click InappPanel/OnCloseButtonClick", "click InappPanel/billionButton"));
                }
                finally
                {
                    // Clearing the mark runs even when an assertion fails, so later runs start
                    // without a paid revival.
                    LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableUnlimitedRevival, false);
                }
            }
        }
    }
}
