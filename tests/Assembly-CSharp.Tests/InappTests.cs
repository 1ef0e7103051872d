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
                double coin = DataManager.Instance.playerData.coin;
                run.Do("click TitlePanel/InappButton", "tap InappPanel.OnPurchaseBillionButtonClick", "tap InappPanel.OnPurchaseUnlimitedRevivalButtonClick");
                IAPManager iap = IAPManager.Instance;
                Assert.Equal(coin, DataManager.Instance.playerData.coin);
                Assert.False(iap.inappBanner || iap.inappVideo || iap.inappUnlimitedRevival || iap.inappPassiveCoinExp || iap.inappEverydayStat || iap.inappMaxMinerDrone);
                Assert.False(iap.HasReceiptUnlimitedRevival());
                Assert.Equal(DataManager.Instance.GetTranslation("InappPurchaseFailed"), run.Text("InappPanel/messageText"));
                try
                {
                    LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableUnlimitedRevival);
                    run.Do("tap InappPanel.OnPurchaseUnlimitedRevivalButtonClick");
                    Assert.True(iap.inappUnlimitedRevival);
                }
                finally
                {
                    LocalStoreController.MarkBoughtForTest(IAPManager.kProductIDNonConsumableUnlimitedRevival, false);
                }
            }
        }
    }
}
