// The dictionaries: the item, monster and field dictionary (UIDictionaryPanel, opened by HudManager), and the miner
// dictionary of minerals and monsters (UIMinerDictionaryPanel, opened from the miner menu); the enemy prefabs they show.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the DictionaryPanel: the lambda sets its sort buttons and the slot and button
        /// prefabs, then the close button, the title texts, the menu buttons and the spec, craft
        /// and melt rows are added to the new panel.
        /// </summary>
        static void UIDictionaryPanel()
        {
            DictionaryPanel panel = Make<DictionaryPanel>("DictionaryPanel", null, p =>
            {
                // nameof ties each handler name to a real method, so renaming one is caught by the
                // compiler.
                p.sortByPriceButton = Button("sortByPriceButton", p.transform, p, nameof(p.OnSortByPriceButtonClick)).gameObject;
                p.sortByNameButton = Button("sortByNameButton", p.transform, p, nameof(p.OnSortByNameButtonClick)).gameObject;
                p.sortByLevelButton = Button("sortByLevelButton", p.transform, p, nameof(p.OnSortByLevelButtonClick)).gameObject;
                p.slotPrefab = Slot<DictionarySlot>("DictionarySlot");
                p.buttonPrefab = Slot<DictionaryButton>("DictionaryButton");
            });
            Button(nameof(panel.OnCloseButtonClick), panel.transform, panel, nameof(panel.OnCloseButtonClick));
            // Each title text moves under its bar; SetParent with false keeps its local position,
            // rotation and scale instead of its world ones.
            foreach (var (title, bar) in new[] { (panel.specTitleText, panel.specBar), (panel.fieldText, panel.fieldBar), (panel.monsterText, panel.monsterBar), (panel.goodsText, panel.goodsBar), (panel.materialsText, panel.materialsBar) })
            {
                title.transform.SetParent(bar.transform, false);
            }
            // Names are built by joining strings, e.g. Gun gives MenuGunButton wired to
            // OnMenuGunButtonClick; unlike nameof, the compiler does not check these handler
            // names.
            foreach (string menu in new[] { "Mineral", "Sword", "Gun", "Armor", "Tool", "Helmet", "Bullet", "Gem", "Monster" })
            {
                Button("Menu" + menu + "Button", panel.menuLayout.transform, panel, "OnMenu" + menu + "ButtonClick");
            }
            // The spec rows (a label and a value each), and the craft and melt materials, five each, linked to their pages.
            for (int i = 0; i < 5; i++)
            {
                GameObject row = Child("Row" + i, panel.specSlot);
                Text("Label", row.transform);
                Text("Value", row.transform);
                // Each pass adds one button to the craft slot and one to the melt slot, so after
                // five passes each holds five, all calling the same mineral handler.
                foreach (RectTransform slot in new[] { panel.craftSlot, panel.meltSlot })
                {
                    Object.Instantiate(panel.buttonPrefab, slot).GetComponent<Button>().onClick.AddPersistentListener(panel, nameof(panel.OnDictionaryButtonMineralClickEventListener));
                }
            }
        }

        // Five icons, each a Button and MineralDic with an Image (child 0) and an amount Text (child 1).
        static void Icons(Transform parent, Object target, string method)
        {
            for (int i = 0; i < 5; i++)
            {
                GameObject icon = Child("Icon" + i, parent);
                Child("Image", icon.transform).AddComponent<Image>();
                Text amount = Text("Amount", icon.transform);
                icon.AddComponent<MineralDic>().mineralAlias = amount;
                Button button = icon.AddComponent<Button>();
                // With a null method the icon is a Button with no handler, as the monster panel's
                // output icons are.
                if (method != null)
                {
                    button.onClick.AddPersistentListener(target, method);
                }
            }
        }

        // The detail view holds the parts that its panel declares after it.
        static void IntoDetail(Transform panel, Transform detail)
        {
            // Cast enumerates the panel's direct children in sibling order; SkipWhile drops those
            // before detail and Skip(1) drops detail itself, e.g. children A, Detail, B, C move B
            // and C. ToArray takes the list first because SetParent changes the children while
            // they are enumerated. If detail is not a child, nothing moves.
            foreach (Transform child in panel.Cast<Transform>().SkipWhile(c => c != detail).Skip(1).ToArray())
            {
                child.SetParent(detail, false);
            }
        }

        /// <summary>
        /// Builds the miner dictionary: a mineral and a monster sub-panel inside
        /// MinerDictionaryPanel, each with its detail view, icons and close buttons, then the
        /// switch and close buttons of the outer panel.
        /// </summary>
        static void UIMinerDictionaryPanel()
        {
            MinerDictionaryPanel miner = Make<MinerDictionaryPanel>("MinerDictionaryPanel", null, m =>
            {
                MineralDicPanel minerals = Make<MineralDicPanel>("MineralDicPanel", m.transform, p =>
                {
                    p.mineralImagePrefab = Slot<MineralDic>("MineralDic").gameObject;
                    p.allButton = Button("allButton", p.transform, p, nameof(p.OnViewAllMineralButtonClick)).GetComponent<Image>();
                    p.ownButton = Button("ownButton", p.transform, p, nameof(p.OnViewOwnMineralButtonClick)).GetComponent<Image>();
                });
                // Runs before the detail close and panel close buttons are made, so those are not
                // among the parts it moves.
                IntoDetail(minerals.transform, minerals.detailViewPanel.transform);
                // Input and output icons share one click handler on the mineral panel.
                Icons(minerals.inputMinerals, minerals, nameof(minerals.OnMineralClickEventListener));
                Icons(minerals.outputMinerals, minerals, nameof(minerals.OnMineralClickEventListener));
                Button(nameof(minerals.OnDetailViewCloseButtonClick), minerals.detailViewPanel.transform, minerals, nameof(minerals.OnDetailViewCloseButtonClick));
                Button(nameof(minerals.OnCloseButtonClick), minerals.transform, minerals, nameof(minerals.OnCloseButtonClick));

                MonsterDicPanel monsters = Make<MonsterDicPanel>("MonsterDicPanel", m.transform, p => p.monsterImagePrefab = Slot<MineralDic>("MonsterDic").gameObject);
                IntoDetail(monsters.transform, monsters.detailViewPanel.transform);
                Icons(monsters.outputMinerals, monsters, null);
                Button(nameof(monsters.OnDetailViewCloseButtonClick), monsters.detailViewPanel.transform, monsters, nameof(monsters.OnDetailViewCloseButtonClick));
                Button(nameof(monsters.OnCloseButtonClick), monsters.transform, monsters, nameof(monsters.OnCloseButtonClick));
                // Only the mineral dictionary is left active when the panel is built.
                monsters.gameObject.SetActive(false);
                m.mineralDictionary = minerals.gameObject;
                m.monsterDictionary = monsters.gameObject;
            });
            Button(nameof(miner.OnMineralDictionaryButtonClick), miner.transform, miner, nameof(miner.OnMineralDictionaryButtonClick));
            Button(nameof(miner.OnMonsterDictionaryButtonClick), miner.transform, miner, nameof(miner.OnMonsterDictionaryButtonClick));
            Button(nameof(miner.OnCloseButtonClick), miner.transform, miner, nameof(miner.OnCloseButtonClick));
        }

        // In the miner menu: the button that opens the miner dictionary, as PanelController opens the HUD's panels.
        static void MinerDictionaryButton(Transform minerMenu)
        {
            var button = Child("MinerDictionaryButton", minerMenu).AddComponent<Button>();
            // Uses AddListener with a lambda instead of a persistent listener;
            // PanelController.Instance is read on each click, not when the button is built, and
            // the scene name matches the builder UIMinerDictionaryPanel above.
            button.onClick.AddListener(() => PanelController.Instance.LoadScene("UIMinerDictionaryPanel"));
        }
    }
}
