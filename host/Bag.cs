// The miner's bag: inside the miner's menu, with its tab buttons, the slot viewer and its item viewers; the HUD's sword
// and gun slots; and the guns' models.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Called with the game scene's managers; it moves and wires objects that GameManager and
        /// HudManager already hold, plus the slot viewer it makes. Handlers are named with nameof,
        /// so renaming a handler method breaks the build instead of silently breaking the wiring.
        /// </summary>
        static void Bag(GameManager game, HudManager hud)
        {
            BagPanel bag = game.bagPanel;
            // Passing false keeps the bag's local position, rotation and scale, so it keeps its
            // own layout under the miner's bag panel instead of its old world placement.
            bag.transform.SetParent(game.minerBagPanel.transform, false);
            bag.selectedColor = Color.green;
            bag.defaultColor = Color.white;
            // The six equipment tabs go into equipmentMenu, and the two mineral sort buttons and
            // the bullet tab into mineralMenu; each one calls its own handler on the bag.
            Tab(bag.weaponButton, bag.equipmentMenu, bag, nameof(bag.OnWeaponSlotClick));
            Tab(bag.gunButton, bag.equipmentMenu, bag, nameof(bag.OnGunSlotClick));
            Tab(bag.armorButton, bag.equipmentMenu, bag, nameof(bag.OnArmorSlotClick));
            Tab(bag.helmetButton, bag.equipmentMenu, bag, nameof(bag.OnHelmetSlotClick));
            Tab(bag.toolButton, bag.equipmentMenu, bag, nameof(bag.OnToolSlotClick));
            Tab(bag.gemButton, bag.equipmentMenu, bag, nameof(bag.OnGemSlotClick));
            Tab(bag.mineralSortNameButton, bag.mineralMenu, bag, nameof(bag.OnMineralSortByNameButtonClick));
            Tab(bag.mineralSortPriceButton, bag.mineralMenu, bag, nameof(bag.OnMineralSortByPriceButtonClick));
            Tab(bag.bulletButton, bag.mineralMenu, bag, nameof(bag.OnBulletSlotClick));
            Button("BackButton", bag.transform, bag, nameof(bag.OnBackButtonClick));
            // The miner's menu: the bag, minerals and stats tabs, the factory PDA, the unlimited revival and the close button.
            Buttons(hud, game.minerBagPanel.transform, nameof(hud.OnBagButtonClick), nameof(hud.OnMineralButtonClick), nameof(hud.OnStatButtonClick),
                nameof(hud.OnFactoryManagerPDAButtonClick), nameof(hud.OnUnlimitedRevivalButtonClick), nameof(hud.OnMinerCloseButtonClick));

            // Five of the six item viewers get an equip handler; the mineral viewer gets null, so
            // Viewer gives it a cancel button only.
            SlotViewer viewers = Make<SlotViewer>("SlotViewer", bag.transform, v =>
            {
                v.weaponViewer = Viewer<ViewerWeapon>(v.transform, nameof(ViewerWeapon.OnEquipWeaponButtonClick));
                v.armorViewer = Viewer<ViewerArmor>(v.transform, nameof(ViewerArmor.OnEquipButtonClick));
                v.helmetViewer = Viewer<ViewerHelmet>(v.transform, nameof(ViewerHelmet.OnEquipButtonClick));
                v.toolViewer = Viewer<ViewerTool>(v.transform, nameof(ViewerTool.OnEquipButtonClick));
                v.gemViewer = Viewer<ViewerGem>(v.transform, nameof(ViewerGem.OnEquipButtonClick));
                v.mineralViewer = Viewer<ViewerMineral>(v.transform, null);
            });
            Closed(viewers.gameObject);
            // Viewer returns the GameObject, so the typed component is fetched back to reach its
            // fields.
            ViewerWeapon weapon = viewers.weaponViewer.GetComponent<ViewerWeapon>();
            weapon.ammoType.transform.SetParent(weapon.bulletSlot.transform, false);
            ViewerGem gem = viewers.gemViewer.GetComponent<ViewerGem>();
            // Each reserved label is paired with its value text, and the value becomes the label's
            // child, so reservedValue3 moves and hides with reserved3.
            foreach (var (label, value) in new[] { (gem.reserved1, gem.reservedValue1), (gem.reserved2, gem.reservedValue2), (gem.reserved3, gem.reservedValue3), (gem.reserved4, gem.reservedValue4) })
            {
                value.transform.SetParent(label.transform, false);
            }

            // Each slot image goes inside its HUD button, and the button's object is wired to the
            // matching HUD handler.
            hud.swordSlot.transform.SetParent(hud.swordButton.transform, false);
            Listen(hud.swordButton.gameObject, hud, nameof(hud.OnSwordSlotButtonClick));
            hud.gunSlot.transform.SetParent(hud.gunButton.transform, false);
            Listen(hud.gunButton.gameObject, hud, nameof(hud.OnGunSlotButtonClick));
        }

        // A tab of the bag: its image in its menu, a button calling the bag.
        static void Tab(Image image, GameObject menu, Object target, string method)
        {
            image.transform.SetParent(menu.transform, false);
            Listen(image.gameObject, target, method);
        }

        // An item viewer, closed: a cancel button, and its equip button calling the equip handler.
        static GameObject Viewer<T>(Transform parent, string equip) where T : MonoBehaviour
        {
            // The child is named after the type, such as ViewerWeapon.
            T viewer = Make<T>(typeof(T).Name, parent);
            // The handler is a plain string here because T is generic, so a viewer type without
            // OnCancelButtonClick is not caught by the compiler.
            Button("CancelButton", viewer.transform, viewer, "OnCancelButtonClick");
            if (equip != null)
            {
                // T needs a public field named equipButton that holds a GameObject. GetField
                // returns null for a missing field, which makes GetValue throw, and a value of any
                // other type fails the cast.
                var button = (GameObject)typeof(T).GetField("equipButton").GetValue(viewer);
                Listen(button, viewer, equip);
            }
            // The viewer is deactivated only after its buttons are wired, so every viewer starts
            // hidden.
            viewer.gameObject.SetActive(false);
            return viewer.gameObject;
        }
    }
}
