// The game scene (build index 2): GameManager with the players, the HUD, the dialogs and panels, the camera and the loaders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the game scene in a fixed order: controllers and camera first, then GameManager
        /// with its player prefabs and panels, then the HUD, dialogs and overlays; the bag, store
        /// and HUD helpers work on game and hud after Fill has run on them.
        /// </summary>
        static void GameScene()
        {
            SceneController scenes = Make<SceneController>("SceneController");
            // Additive is the mode in which Unity adds a loaded scene to the open ones instead of
            // replacing them.
            scenes.loadSceneMode = LoadSceneMode.Additive;
            PanelController panels = Make<PanelController>("PanelController");
            panels.loadSceneMode = LoadSceneMode.Additive;

            Camera camera = Child("Main Camera", null).AddComponent<Camera>();
            // The MainCamera tag is what Camera.main looks for.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 10f, -10f);
            camera.gameObject.AddComponent<CameraController>();
            Make<EnemyLockOn>("EnemyLockOn");
            // AddComponent returns the component, so .gameObject continues the chain on the same
            // object.
            new GameObject("DestinationPointer").AddComponent<SpriteRenderer>().gameObject.AddComponent<DestinationPointer>();
            new GameObject("ArrowRotator").AddComponent<Animator>().gameObject.AddComponent<ArrowRotator>();
            Make<PetManager>("PetManager").petPrefabs = new GameObject[0];

            GameObject canvas = new GameObject("Canvas");
            GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
            // Slots are indexed by (int)type - 1: the player type of value 1 goes to players[0];
            // NONE is skipped, and any slot no type fills stays null.
            game.players = new GameObject[4];
            foreach (PlayerType type in Enum.GetValues(typeof(PlayerType)))
            {
                if (type != PlayerType.NONE)
                {
                    game.players[(int)type - 1] = PlayerPrefab(type.ToString());
                }
            }
            game.messageHolder = Child("MessageHolder", canvas.transform).transform;
            game.floatingMessageHolder = Child("FloatingMessageHolder", canvas.transform).transform;
            // PanelPairs creates the panel objects and sets GameManager's panel fields by
            // reflection, so it runs before the code below that uses the panels.
            PanelPairs(game, canvas.transform);
            Fill(game);
            BagPanel bag = game.bagPanel;
            bag.scrollViewTransform.gameObject.AddComponent<GridLayoutGroup>();
            bag.slotWeaponPrefab = Slot<SlotWeapon>("SlotWeapon").gameObject;
            bag.slotArmorPrefab = Slot<SlotArmor>("SlotArmor").gameObject;
            bag.slotHelmetPrefab = Slot<SlotHelmet>("SlotHelmet").gameObject;
            bag.slotToolPrefab = Slot<SlotTool>("SlotTool").gameObject;
            bag.slotMineralPrefab = Slot<SlotMineral>("SlotMineral").gameObject;
            bag.slotGemPrefab = Slot<SlotGem>("SlotGem").gameObject;
            StorePanels(game, canvas.transform);
            MinerDictionaryButton(game.minerBagPanel.transform);
            // Hidden after MinerDictionaryButton has added its button, which is hidden with it.
            game.minerBagPanel.SetActive(false);
            game.unlimitedRevivalPanel.SetActive(false);

            HudManager hud = Child("HudManager", canvas.transform).AddComponent<HudManager>();
            hud.tutorialSkipButton = Button("TutorialSkipButton", hud.transform, hud, nameof(hud.OnTutorialSkipButtonClick)).gameObject;
            hud.tutorialSkipButton.SetActive(false);
            hud.bombButton = Button("BombButton", hud.transform, hud, nameof(hud.UseBombButtonClick)).gameObject;
            hud.bombButton.SetActive(false);
            // Fill runs on the HUD before Hud and the part builders below work on it.
            Fill(hud);
            Hud(hud);
            Bag(game, hud);
            MineParts(game, hud);
            BuildingParts(hud);
            FieldParts(hud);
            PetParts(game, hud);

            DialogPanel dialog = Make<DialogPanel>("DialogPanel", canvas.transform);
            dialog.anim = dialog.gameObject.AddComponent<Animator>();
            Button("AcceptButton", dialog.transform, dialog, nameof(dialog.OnAcceptButtonClick));
            Button("CancelButton", dialog.transform, dialog, nameof(dialog.OnCancelButtonClick));
            NpcParts(game, dialog);

            TextManager text = Make<TextManager>("TextManager", canvas.transform);
            Closed(text.gameObject);
            Button("TextBox", text.transform, text, nameof(text.OnTextBoxClick));

            HpBar hpBar = Make<HpBar>("HpBar", canvas.transform);
            // Alpha 0 keeps the HP bar active but invisible.
            hpBar.gameObject.AddComponent<CanvasGroup>().alpha = 0f;

            HeadUpMessage headUp = Make<HeadUpMessage>("HeadUpMessage", canvas.transform);
            headUp.gameObject.AddComponent<Animator>();

            StatsParts(game, hud, canvas.transform);
            TravelParts(game, hud);
        }

        // The HUD's own buttons: the potion and auto play; the toggle menu (menuGroup, hidden while the miner hell's challenge
        // runs) with its toggle button, the auto-healing switch and the two groups that the toggle opens, closed as HudManager
        // starts (the tutorial opens them).
        static void Hud(HudManager hud)
        {
            Button(nameof(hud.OnTakePotionButtonClick), hud.transform, hud, nameof(hud.OnTakePotionButtonClick));
            Under(hud.autoPlayButton, hud.autoPlayText);
            Listen(hud.autoPlayButton, hud, nameof(hud.OnToggleAutoPlay));
            Under(hud.menuGroup, hud.toggleMenuButton, hud.autoHealingImage, hud.normalHudGroup.transform, hud.bottomHudGroup.transform);
            Listen(hud.toggleMenuButton.gameObject, hud, nameof(hud.OnToggleMenuButtonClick));
            // The auto-healing switch's clicks go to HudManager.ToggleAds.
            Listen(hud.autoHealingImage.gameObject, hud, nameof(hud.ToggleAds));
            Buttons(hud, hud.normalHudGroup.transform, nameof(hud.OnMinerOpenButtonClick), nameof(hud.OnMissionPanelOpenClick), nameof(hud.OnDragonButtonClick));
            Under(hud.bottomHudGroup, hud.dictionaryHud.transform);
            Listen(hud.dictionaryHud, hud, nameof(hud.OnDictionaryButtonClick));
            Buttons(hud, hud.bottomHudGroup.transform, nameof(hud.OnExitGameButtonClick));
            // Both groups are closed only after their buttons are wired.
            hud.normalHudGroup.SetActive(false);
            hud.bottomHudGroup.SetActive(false);
        }

        // Each GameManager panel: one object (xxxPanelObject) holding its component (xxxPanel), closed until opened.
        static void PanelPairs(GameManager game, Transform parent)
        {
            // Pairs fields by name, e.g. a GameObject field bagPanelObject gives the stem
            // bagPanel; the stem is tried as a field name first, then stem + Panel, so shopObject
            // would also match shopPanel.
            foreach (FieldInfo f in typeof(GameManager).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType != typeof(GameObject) || !f.Name.EndsWith("Object"))
                {
                    continue;
                }
                // Drops the six-letter Object suffix from the end of the name.
                string stem = f.Name.Substring(0, f.Name.Length - "Object".Length);
                FieldInfo panel = typeof(GameManager).GetField(stem) ?? typeof(GameManager).GetField(stem + "Panel");
                // Skipped when no such field exists or its type is not a Component, so plain
                // GameObject fields ending in Object are left alone.
                if (panel == null || !typeof(Component).IsAssignableFrom(panel.FieldType))
                {
                    continue;
                }
                // The child object is named after the component field, not the Object field.
                var go = Child(panel.Name, parent);
                Component c = go.AddComponent(panel.FieldType);
                Fill(c);
                // Deactivated after AddComponent and Fill, then both fields are set: the object to
                // the xxxObject field and the component to its partner.
                go.SetActive(false);
                f.SetValue(game, go);
                panel.SetValue(game, c);
            }
        }

        // A player prefab: agent, animator, collider, hands with tool, gun and sword holders; tag and layer "Player".
        static GameObject PlayerPrefab(string name)
        {
            var go = new GameObject(name);
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            // A kinematic Rigidbody is not moved by physics forces.
            go.AddComponent<Rigidbody>().isKinematic = true;
            Player player = go.AddComponent<Player>();
            // GetComponent fetches the agent and animator added above so Player keeps its own
            // references.
            player.agent = go.GetComponent<NavMeshAgent>();
            player.animator = go.GetComponent<Animator>();

            HandsController hands = Child("Hands", go.transform).AddComponent<HandsController>();
            hands.toolHolder = Child("ToolHolder", hands.transform).transform;
            hands.gunHolder = Child("GunHolder", hands.transform).transform;
            hands.swordHolder = Child("SwordHolder", hands.transform).transform;
            hands.defaultGun = Prefab<Gun>("DefaultGun");
            player.hands = hands;
            // The hit particle is made at the scene root, not under the player, before it goes
            // through MakeAsset.
            player.hitParticle = Child("HitParticle", null);
            EngineLoop.MakeAsset(player.hitParticle);
            Fill(player);
            // The whole player goes through EngineLoop.MakeAsset last, once its hands and holders
            // exist.
            EngineLoop.MakeAsset(go);
            return go;
        }
    }
}
