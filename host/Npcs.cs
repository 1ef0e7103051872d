// The NPCs that the dialog events, talks and panels imply, besides the stores, quest givers and gates of the cities:
// a villager in every city, the dialog NPCs of CentralAsia, Korea, the Kingdom and MarsSectorI (the Kingdom's research,
// dragon lab, donation center and Mars gate NPCs are the buildings' and travel's), the tutorial's helpers and the bed at
// home; the factory and mission panels of the game scene and their scenes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The React delegate sets the eventType on a new DialogReaction.
        /// </summary>
        static Reaction Says(DialogEventType type)
        {
            return React<DialogReaction>(r => r.eventType = type);
        }

        /// <summary>
        /// The React delegate sets the panel mode on a new InventoryReaction.
        /// </summary>
        static Reaction Opens(PanelMode mode)
        {
            return React<InventoryReaction>(r => r.mode = mode);
        }

        // The NPCs of a place (a city, the Tutorial or MyHome), on a ring of radius 9 around the middle.
        static void Npcs(string place)
        {
            // The list holds name and reaction pairs. Each entry has at least one reaction, so
            // Reactions[0] below always exists.
            var npcs = new List<(string Name, Reaction[] Reactions)>();
            // A place with no case adds nothing here and ends up with only the villager.
            switch (place)
            {
                case "Tutorial":
                    npcs.Add(("TutorialNpcTool", new[] { Says(DialogEventType.TUTORIAL_GIVE_TOOL) }));
                    npcs.Add(("TutorialNpcSword", new[] { Says(DialogEventType.TUTORIAL_GIVE_SWORD) }));
                    npcs.Add(("TutorialNpcAutoHeal", new[] { Says(DialogEventType.TUTORIAL_AUTO_HEAL) }));
                    npcs.Add(("TutorialNpcLevelUp", new[] { Says(DialogEventType.TUTORIAL_LEVEL_UP) }));
                    break;
                case "MyHome":
                    npcs.Add(("Bed", new[] { Says(DialogEventType.HP_RECOVERY) }));
                    break;
                case "CentralAsia":
                    npcs.Add(("Community", new[] { Says(DialogEventType.OPEN_COMMUNITY) }));
                    npcs.Add(("Television", new[] { Says(DialogEventType.REWARD_TELEVISION) }));
                    npcs.Add(("AppReview", new[] { Says(DialogEventType.APP_REVIEW) }));
                    npcs.Add(("FactoryManager", new[] { Opens(PanelMode.FACTORY_MANAGER) }));
                    npcs.Add(("MissionBoard", new[] { Opens(PanelMode.MISSION_PANEL) }));
                    // The emergency center is a button that calls DialogPanel.Instance, not an
                    // NPC, so the dialog must exist when this runs. CentralAsia has six ring NPCs
                    // at 30°, 90°, … 330°. None of them is at 180°, the angle of this point (0, 0,
                    // -9).
                    Button("EmergencyCenter", null, DialogPanel.Instance, nameof(DialogPanel.OnEventEmergencyCenter)).transform.position = new Vector3(0f, 0f, -9f);
                    break;
                case "Korea":
                    npcs.Add(("Developer", new[] { Says(DialogEventType.NEW_YEAR_PRESENT) }));
                    npcs.Add(("DeveloperResetStat", new[] { Says(DialogEventType.RESET_STAT_DEVELOPER) }));
                    npcs.Add(("GameMath", new[] { Says(DialogEventType.GAME_MATH) }));
                    npcs.Add(("GameRemember", new[] { Says(DialogEventType.GAME_REMEMBER) }));
                    npcs.Add(("GameCurling", new[] { Says(DialogEventType.GAME_CURLING) }));
                    npcs.Add(("GameSniper", new[] { Says(DialogEventType.GAME_SNIPER) }));
                    break;
                case "Kingdom":
                    npcs.Add(("EnglandSwindler", new[] { Says(DialogEventType.ENGLAND_SWINDLER) }));
                    npcs.Add(("Donator", new[] { Says(DialogEventType.DONATE) }));
                    break;
                case "MarsSectorI":
                    npcs.Add(("BacterialScientist", new[] { Says(DialogEventType.BACTERIAL_SCIENTIST) }));
                    break;
            }
            // Every place except the tutorial and the home gets a villager with a text and an
            // animation reaction. Korea, for example, ends up with seven NPCs.
            if (place != "Tutorial" && place != "MyHome")
            {
                npcs.Add(("Villager", new Reaction[] { React<TextReaction>(r => r.translator = "NpcVillager"), React<AnimationReaction>(r => r.animation = "ActionNormal") }));
            }
            for (int i = 0; i < npcs.Count; i++)
            {
                // The angles are spread evenly with a half-step offset, so no NPC sits at angle 0.
                // MyHome's single bed gets angle π and lands at (0, 0, -9). The tutorial's four
                // NPCs get 45°, 135°, 225° and 315°, about (±6.36, 0, ±6.36).
                double angle = (i + 0.5) * 2 * System.Math.PI / npcs.Count;
                Interactable npc = Npc(npcs[i].Name, new Vector3(9f * (float)System.Math.Sin(angle), 0f, 9f * (float)System.Math.Cos(angle)), npcs[i].Reactions[0]);
                // Npc is given only the first reaction. This line then puts the whole array, the
                // villager's two reactions for instance, in its place.
                npc.reactions.reactions = npcs[i].Reactions;
            }
        }

        // The game scene's factory panel and factory report: their tabs and buttons, and the report's slot template
        // (mineral image, name, level, storage); the dialog's translated button labels.
        static void NpcParts(GameManager game, DialogPanel dialog)
        {
            FactoryPanel factory = game.factoryPanel;
            // Listen on a GameObject adds a Button to that object, so the product and storage tabs
            // become tappable.
            Listen(factory.productButton.gameObject, factory, nameof(FactoryPanel.SetProductMode));
            Listen(factory.storageButton.gameObject, factory, nameof(FactoryPanel.SetStorageMode));
            Under(factory.productPanel, factory.rateText, factory.stockText, factory.upgradePriceText, factory.upgradeButton);
            Under(factory.storagePanel, factory.storageText, factory.storageBar, factory.collectButton);
            Listen(factory.upgradeButton, factory, nameof(FactoryPanel.OnUpgradeButtonClick));
            Listen(factory.collectButton, factory, nameof(FactoryPanel.OnCollectButtonClick));
            Button("BackButton", factory.transform, factory, nameof(FactoryPanel.OnBackButtonClick));
            FactoryReport(game.factoryManagerPanel);

            // The labels go under the dialog's AcceptButton and CancelButton children. The
            // Translator key is the bare word: "Accept" or "Cancel".
            foreach (string label in new[] { "Accept", "Cancel" })
            {
                Text text = Text("Label", dialog.transform.Find(label + "Button"));
                text.gameObject.AddComponent<Translator>().key = label;
            }
        }

        static void FactoryReport(FactoryManagerPanel report)
        {
            // Fill made factorySlotPrefab a template because its name contains Prefab. So these
            // four children are added to the template, not to the report.
            GameObject slot = report.factorySlotPrefab;
            Child("MineralImage", slot.transform).AddComponent<Image>();
            Text("NameText", slot.transform);
            Text("LevelText", slot.transform);
            Text("StorageText", slot.transform);
            Listen(report.collectAllButton, report, nameof(FactoryManagerPanel.OnCollectAllButtonClick));
            Button("BackButton", report.transform, report, nameof(FactoryManagerPanel.OnBackButtonClick));
        }

        static void UIFactoryManagerPanel()
        {
            // This is the standalone scene. The report is made by Make and gets the same slot
            // parts and buttons as the game scene's report.
            FactoryReport(Make<FactoryManagerPanel>("FactoryManagerPanel"));
        }

        static void UIMissionPanel()
        {
            MissionPanel mission = Make<MissionPanel>("MissionPanel", null, m =>
            {
                // The slot prefab is set in set, so Fill does not replace it with a plain
                // placeholder. Prefab builds a filled MissionSlot template.
                m.missionSlotPrefab = Prefab<MissionSlot>("MissionSlot");
                m.selectedColor = Color.green;
                m.defaultColor = Color.white;
            });
            // Each view button gets a Button component and a persistent listener for its handler.
            Listen(mission.allButton.gameObject, mission, nameof(MissionPanel.OnAllViewButtonClick));
            Listen(mission.completeButton.gameObject, mission, nameof(MissionPanel.OnCompleteViewButtonClick));
            Listen(mission.incompleteButton.gameObject, mission, nameof(MissionPanel.OnIncompleteViewButtonClick));
            Button("BackButton", mission.transform, mission, nameof(MissionPanel.OnBackButtonClick));
        }
    }
}
