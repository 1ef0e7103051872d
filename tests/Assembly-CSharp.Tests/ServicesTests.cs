/*
 * Checks the parsers that split space-separated sheet entries into a name and numbers, and the
 * formatting with thousands separators.
 */
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        [Fact]
        public void RewardPacksAndMineralPacksAreReadAsTheSheetsWriteThem()
        {
            RewardItem reward = Services.GetRewardItem("Gold 3 40");
            Assert.Equal(("Gold", 3, 40), (reward.itemName, reward.reward, reward.chance));
            InMineral mineral = Services.GetInMineral("Iron 12");
            Assert.Equal(("Iron", 12), (mineral.mineralName, mineral.amount));
            Assert.Equal("1,234,567", Services.GetCommaString(1234567));
        }
    }
}
