// The game scene's miner drone, dragon and pets: the drone's and dragon's templates with their missiles and HUD toggles, a
// pet template for each row of the Pet sheet, and the pet panel's slot and buttons.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Sets up the drone, dragon and pet templates, then the pet panel. The fields it writes
        /// to, such as game.minerDronePrefab, hud.dragonText and game.petPanel, must already hold
        /// objects; a null one throws here.
        /// </summary>
        static void PetParts(GameManager game, HudManager hud)
        {
            game.minerDronePrefab.name = "MinerDrone";
            game.dragonPrefab.name = "Dragon";
            MinerDrone drone = game.minerDronePrefab.AddComponent<MinerDrone>();
            // Missile gives the bullet template a trigger box and a kinematic body. Its speed is
            // set afterwards on the component, through the drone's field.
            drone.bulletPrefab = Missile(Prefab<MiningBullet>("MiningBullet"));
            drone.bulletPrefab.bulletVelocity = 10f;
            Dragon dragon = game.dragonPrefab.AddComponent<Dragon>();
            dragon.bulletPrefabs = Missile(Prefab<DragonBullet>("DragonBullet"));
            dragon.bulletPrefabs.bulletVelocity = 10f;
            Listen(hud.minerDroneHud, hud, nameof(hud.OnDroneActivateHudClick));
            Listen(hud.dragonHud, hud, nameof(hud.OnDragonActivateHudClick));
            // The dragon toggle's label starts as "ON"; nothing here sets the dragon's own state.
            hud.dragonText.text = "ON";

            // One PetBullet template is shared by every pet, so changing its velocity changes the
            // shots of all pets.
            PetBullet bullet = Missile(Prefab<PetBullet>("PetBullet"));
            bullet.bulletVelocity = 10f;
            // GameObject.Find needs an active object named PetManager in the scene; without one,
            // GetComponent is called on null and throws. petPrefabs keeps the Pet sheet's row
            // order, so the third row becomes petPrefabs[2].
            GameObject.Find("PetManager").GetComponent<PetManager>().petPrefabs = DataManager.Instance.sheetPet.sheets[0].list.ConvertAll(row =>
            {
                Pet pet = Prefab<Pet>(row.Name);
                pet.petBulletPrefabs = bullet;
                return pet.gameObject;
            }).ToArray();

            PetPanel panel = game.petPanel;
            panel.scrollViewTransform.gameObject.AddComponent<GridLayoutGroup>();
            // Slot adds the Image and Button. Under then moves the children that Fill created into
            // the unlocked and locked groups, so hiding a group hides its children too.
            SlotPet slot = Slot<SlotPet>("SlotPet");
            Under(slot.unlockedObject, slot.level, slot.alias, slot.image, slot.party);
            Under(slot.lockedObject, slot.remainBar, slot.remainText);
            panel.slotPetPrefab = slot.gameObject;
            // The pet panel is opened from a button in the HUD's menu group.
            Button("PetButton", hud.menuGroup.transform, game, nameof(game.OpenPetPanel));
            Button(nameof(panel.OnBackButtonClick), panel.transform, panel, nameof(panel.OnBackButtonClick));
            Button(nameof(panel.OnRewardButtonClick), panel.transform, panel, nameof(panel.OnRewardButtonClick));
            // Listen adds a Button to each text's own object, so tapping the accept or cancel
            // label runs the handler.
            Listen(panel.button1Text.gameObject, panel, nameof(panel.OnAcceptButtonClick));
            Listen(panel.button2Text.gameObject, panel, nameof(panel.OnCancelButtonClick));
            // This builds the nesting petViewer > detailViewer > attrNObj > alias and value texts,
            // so deactivating petViewer hides everything below it.
            Under(panel.petViewer, panel.petImage, panel.aliasText, panel.partyText, panel.levelText, panel.detailViewer.transform, panel.upgradeViewer.transform, panel.button1Text, panel.button2Text);
            Under(panel.detailViewer, panel.attr1Obj.transform, panel.attr2Obj.transform, panel.attr3Obj.transform, panel.attr4Obj.transform);
            Under(panel.attr1Obj, panel.attr1AliasText, panel.attr1ValueText);
            Under(panel.attr2Obj, panel.attr2AliasText, panel.attr2ValueText);
            Under(panel.attr3Obj, panel.attr3AliasText, panel.attr3ValueText);
            Under(panel.attr4Obj, panel.attr4AliasText, panel.attr4ValueText);
            Under(panel.upgradeViewer, panel.progressing, panel.progressingImage);
            Under(panel.rewardViewer, panel.maxLvPetsText, panel.timeBonusText, panel.totalExpRewardsText);
            // These buttons sit under petViewer or rewardViewer, so Shell's click reaches them
            // only while that viewer is active.
            Button(nameof(panel.OnTopCancelButtonClick), panel.petViewer.transform, panel, nameof(panel.OnTopCancelButtonClick));
            Button(nameof(panel.OnRewardAcceptButtonClick), panel.rewardViewer.transform, panel, nameof(panel.OnRewardAcceptButtonClick));
            Button(nameof(panel.OnRewardCancelButtonClick), panel.rewardViewer.transform, panel, nameof(panel.OnRewardCancelButtonClick));
        }
    }
}
