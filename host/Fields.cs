// The fields of the Field sheet, which FieldDesigner fills with minerals and monsters; the miner hell, where HellGenerator
// summons the monsters one stage at a time; and the game scene's boss HUD buttons.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static void RegisterFields()
        {
            foreach (DataSheetField.Param row in DataAssets.Load<DataSheetField>().sheets[0].list)
            {
                string name = row.Name;
                Add(name, () => Field(name));
            }
            Add(SceneName(Gate.MINER_HELL), MinerHell);
        }

        // A field: the start from its city and the exit back, the holders, a random chest kept below the ground until
        // FieldDesigner drops it, and a 50 by 50 map.
        static void Field(string name)
        {
            DataManager data = DataManager.Instance;
            Gate field = data.GetAccessCity(name);
            Gate city = data.GetAccessCity(data.sheetSceneLevel.sheets[0].list.Find(r => r.Name == name).Location);
            StartingPoint(city, Vector3.zero);
            if (city != field)
            {
                Npc("FieldExit", new Vector3(0f, 0f, -3f), React<SceneReaction>(r => { r.sceneName = city; r.startingPosition = field; }));
            }
            else
            {
                // Mars: where the spaceship and the Kingdom's gate land, with a board of the map of Mars.
                StartingPoint(Gate.KINGDOM, Vector3.zero);
                Npc("WorldMap", new Vector3(3f, 0f, 0f), React<WorldMapReaction>(r => { }));
            }

            FieldDesigner designer = new GameObject("FieldDesigner").AddComponent<FieldDesigner>();
            designer.enemyHolder = Child("EnemyHolder", null).transform;
            designer.mineralHolder = Child("MineralHolder", null).transform;
            designer.randomChest = Npc("RandomChest", new Vector3(0f, -10f, 0f), React<DialogReaction>(r => r.eventType = DialogEventType.OPEN_RANDOM_BOX)).gameObject;
            designer.mapBoundary = new Rect(0f, 0f, 50f, 50f);
        }

        // The miner hell: the start from the Kingdom and the exit back, the hell's gate keeper, the arena's holder and spawn
        // point, and HellGenerator's panels: the gate panel holding the welcome, summon and reward panels, and the stat panel.
        static void MinerHell()
        {
            StartingPoint(Gate.KINGDOM, Vector3.zero);
            Npc("HellExit", new Vector3(0f, 0f, -3f), React<SceneReaction>(r => { r.sceneName = Gate.KINGDOM; r.startingPosition = Gate.MINER_HELL; }));
            Npc("HellGate", new Vector3(3f, 0f, 0f), React<InventoryReaction>(r => r.mode = PanelMode.MINER_HELL_PANEL));

            HellGenerator hell = Make<HellGenerator>("HellGenerator", null, h => h.enemyHolder = Child("EnemyHolder", null).transform);
            Child("SpawnPoint", hell.enemyRespawnPoint).transform.position = new Vector3(0f, 0f, 6f);
            Under(hell.hellGatePanel, hell.welcomePanel.transform, hell.summonPanel.transform, hell.rewardPanel.transform, hell.rewardText);
            Under(hell.summonPanel, hell.enemyImage, hell.enemyNameText, hell.capturedText, hell.remainText);
            Under(hell.rewardPanel, hell.completedImage.transform);
            Under(hell.playerStatPanel, hell.str, hell.def, hell.mining, hell.luck, hell.avoid);
            Button(nameof(hell.OnAcceptButtonClick), hell.welcomePanel.transform, hell, nameof(hell.OnAcceptButtonClick));
            Button(nameof(hell.OnSummonButtonClick), hell.summonPanel.transform, hell, nameof(hell.OnSummonButtonClick));
            Button(nameof(hell.OnAcceptRewardButtonClick), hell.rewardPanel.transform, hell, nameof(hell.OnAcceptRewardButtonClick));
            Button(nameof(hell.OnCloseButtonClick), hell.hellGatePanel.transform, hell, nameof(hell.OnCloseButtonClick));
        }

        // The HUD's boss buttons: the escape while a boss is out, the recall once it is gone.
        static void FieldParts(HudManager hud)
        {
            Listen(hud.stageBossExitHud, hud, nameof(hud.OnEscapeBossButtonClick));
            Listen(hud.stageBossRecall, hud, nameof(hud.OnBossRecallHudButtonClick));
        }
    }
}
