// The places that SceneController loads additively into the game scene: the Tutorial, where a new game begins, and MyHome.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        // The scene that DataManager names for a gate, asked before any DataManager runs.
        static string SceneName(Gate gate)
        {
            // This is a throwaway DataManager rather than Instance, because the scenes are
            // registered before any DataManager runs.
            return new DataManager().GetSceneNameFromGate(gate);
        }

        /// <summary>
        /// Each scene name comes from DataManager's gate lookup, so a builder is registered under
        /// exactly the name that gate loads.
        /// </summary>
        static void RegisterPlaces()
        {
            Add(SceneName(Gate.TUTORIAL), Tutorial);
            Add(SceneName(Gate.MY_HOME), MyHome);
        }

        static void StartingPoint(Gate gate, Vector3 position)
        {
            // The gate is part of the object name, so every gate's starting point has its own
            // name.
            StartingPosition start = Make<StartingPosition>("StartingPosition" + gate);
            start.startingPointName = gate;
            start.transform.position = position;
        }

        // An NPC or object that the player walks up to: tapping it walks there, then its reactions run.
        static Interactable Npc(string name, Vector3 position, Reaction reaction)
        {
            Interactable npc = Make<Interactable>(name);
            npc.transform.position = position;
            npc.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            npc.gameObject.AddComponent<PlayerReactionEvent>();
            // The player walks to one unit toward -z of the NPC. An NPC at (0,0,20) is reached at
            // (0,0,19).
            npc.interactionLocation.position = position + new Vector3(0f, 0f, -1f);
            npc.reactions.reactions = new[] { reaction };
            return npc;
        }

        static void Tutorial()
        {
            StartingPoint(Gate.TUTORIAL_START, Vector3.zero);
            Tutorial tutorial = Make<Tutorial>("Tutorial");
            foreach (GameObject link in new[] { tutorial.link1, tutorial.link2, tutorial.link3, tutorial.link4 })
            {
                link.SetActive(false);
            }
            tutorial.mineralHolder.name = "MineralHolder";
            tutorial.enemyHolder.name = "EnemyHolder";
            // The minerals that the second scenario waits to see mined, and the monster that the fourth waits to see gone,
            // made from DataManager's prefabs as the mines and fields make theirs; the monster stands past its sight of the
            // start, the helpers and the minerals.
            DataManager data = DataManager.Instance;
            for (int i = 0; i < 2; i++)
            {
                // This gives two copper minerals, at x = -1 and x = 1, four units ahead of the
                // start.
                Object.Instantiate(data.GetItemData("Copper").model, new Vector3(2f * i - 1f, 0f, 4f), Quaternion.identity, tutorial.mineralHolder);
            }
            Object.Instantiate(data.enemyPrefabs[data.GetEnemyPrefabIdx("Bat")], new Vector3(0f, 0f, 16f), Quaternion.identity, tutorial.enemyHolder);
            tutorial.introPanel.SetActive(false);
            tutorial.introText.transform.SetParent(tutorial.introPanel.transform, false);
            Button("NextButton", tutorial.introPanel.transform, tutorial, nameof(tutorial.OnNextButtonClick));

            var end = ScriptableObject.CreateInstance<DialogReaction>();
            end.eventType = DialogEventType.TUTORIAL_END;
            // The closing NPC stands at z = 20, beyond the bat at 16, and its dialog ends the
            // tutorial.
            Npc("TutorialNpcEnd", new Vector3(0f, 0f, 20f), end);
            Npcs("Tutorial");
        }

        static void MyHome()
        {
            // MyHome's starting point is registered under the CENTRAL_ASIA gate.
            StartingPoint(Gate.CENTRAL_ASIA, Vector3.zero);
            Npcs("MyHome");
        }
    }
}
