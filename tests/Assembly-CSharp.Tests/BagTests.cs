using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BagTests
    {
        static string[] Slots()
        {
            Transform slots = GameManager.Instance.bagPanel.scrollViewTransform;
            return Enumerable.Range(0, slots.childCount).Select(slots.GetChild).Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetComponent<SlotMineral>().alias.text).ToArray();
        }

        [Fact]
        public void TheMineralBagSortsByNameAndByPrice()
        {
            using (var run = new GameRun())
            {
                run.Do("tap TitlePanel.OnMinerButtonClick", "wait 3");
                ItemData[] minerals = DataManager.Instance.items.Where(i => i.category == ItemCategory.MINERAL && i.price > 0).Take(4).ToArray();
                foreach (ItemData mineral in minerals)
                {
                    mineral.amount = 5;
                }
                run.Do("tap HudManager.OnMineralButtonClick", "tap BagPanel.OnMineralSortByNameButtonClick");
                Assert.Equal(minerals.Select(m => m.itemAlias).OrderBy(a => a, System.StringComparer.CurrentCulture), Slots());
                run.Do("tap BagPanel.OnMineralSortByPriceButtonClick");
                Assert.Equal(minerals.OrderBy(m => m.price).Select(m => m.itemAlias), Slots());
                Assert.DoesNotContain("[exception]", run.Log);
            }
        }
    }
}
