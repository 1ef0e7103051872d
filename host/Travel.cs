// Travel: the world and Mars maps with their pins and mine lists, the train station's stations, the HUD's map and home
// buttons; each city's map board, its field gates' arrows and the Kingdom's gate to Mars.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        // A city's travel parts: the map board, an arrow over each field gate, and the Kingdom's gate to Mars (its dialog
        // offers the mission to Mars), which Kingdom shows once the spaceship is built.
        static void CityTravel(string name)
        {
            Npc("WorldMap", new Vector3(3f, 0f, 0f), React<WorldMapReaction>(r => { }));
            foreach (DataSheetSceneLevel.Param row in DataManager.Instance.sheetSceneLevel.sheets[0].list.Where(r => r.Location == name && r.Type == "FIELD"))
            {
                Arrow(GameObject.Find(row.Name).transform);
            }
            if (name == "Kingdom")
            {
                Kingdom kingdom = Object.FindObjectOfType<Kingdom>();
                Object.Destroy(kingdom.marsGate);
                kingdom.marsGate = Npc("MarsGate", new Vector3(-3f, 0f, 0f), React<DialogReaction>(r => r.eventType = DialogEventType.MISSION_TO_MARS)).gameObject;
            }
        }

        static void Arrow(Component gate)
        {
            Child("IndicationArrow", gate.transform).AddComponent<IndicationArrow>().transform.localPosition = new Vector3(0f, 3f, 0f);
        }

        // The game scene's travel parts.
        static void TravelParts(GameManager game, HudManager hud)
        {
            WorldMap(game.worldMapPanel, 0);
            WorldMap(game.marsMapPanel, 1);
            TrainStation(game.trainStationPanel);
            Listen(hud.worldmapButton, hud, nameof(hud.OnWorldMapButtonClick));
            Button("MyHomeButton", hud.menuGroup.transform, hud, nameof(hud.OnMyHomeButtonClick));
        }

        // A map of the planet: a pin for each of its cities, the list of its mines with the sort buttons.
        static void WorldMap(WorldMapPanel map, int planet)
        {
            var cities = DataManager.Instance.sheetSceneLevel.sheets[0].list.Where(r => r.Planet == planet && r.Type == "COUNTRY").ToList();
            map.pinPoints = cities.Select((r, i) => Pin(map, r.Name, new Vector3(400f * (i + 1), -200f * (i + 1), 0f))).ToArray();
            Under(map.dungeonPanel, map.scrollViewTransform);
            Buttons(map, map.transform, nameof(map.OnCloseButtonClick), nameof(map.OnDungeonViewButtonClick));
            Buttons(map, map.dungeonPanel.transform, nameof(map.OnSortByNameButtonClick), nameof(map.OnSortByLevelButtonClick), nameof(map.OnCloseDungeonPanelButtonClick));
        }

        // A city's pin on the map: its level text, and a tap that closes the map and takes the gate to the city's station.
        static Transform Pin(WorldMapPanel map, string name, Vector3 position)
        {
            GameObject pin = Child(name, map.scrollRect.transform);
            pin.transform.localPosition = position;
            Text("LevelText", pin.transform);
            Gate city = DataManager.Instance.GetAccessCity(name);
            Enum.TryParse(city + "_STATION", out Gate station);
            Interactable gate = pin.AddComponent<Interactable>();
            gate.reactions = pin.AddComponent<ReactionCollection>();
            gate.reactions.reactions = new Reaction[] { React<SceneReaction>(r => { r.sceneName = city; r.startingPosition = station; }) };
            pin.AddComponent<Image>();
            Button button = pin.AddComponent<Button>();
            Listen(button, gate, nameof(gate.Interact));
            Listen(button, map, nameof(map.OnCloseButtonClick));
            return pin.transform;
        }

        // The train station: a button for each city (its name, then its level), the buy, chance and free-ticket parts.
        static void TrainStation(TrainStation station)
        {
            Under(station.stationPanel, station.countries, station.freeTicketBar.transform, station.buyButton);
            Under(station.freeTicketBar, station.freeTickTimeText);
            Listen(station.buyButton.gameObject, station, nameof(station.OnToggleBuyMode));
            Buttons(station, station.stationPanel.transform, nameof(station.ExitTrainStation));
            Under(station.buyPanel, station.stationNameText, station.stationPriceText);
            Buttons(station, station.buyPanel.transform, nameof(station.OnBuyAcceptButtonClick), nameof(station.OnBuyCancelButtonClick));
            Button[] chests = { station.chestButton1, station.chestButton2, station.chestButton3 };
            Image[] images = { station.chestImage1, station.chestImage2, station.chestImage3 };
            for (int i = 0; i < 3; i++)
            {
                Under(station.chancePanel, chests[i]);
                Under(chests[i].gameObject, images[i]);
                Listen(chests[i], station, "OnChest" + (i + 1) + "ButtonClick");
            }
            foreach (DataSheetSceneLevel.Param row in DataManager.Instance.sheetSceneLevel.sheets[0].list.Where(r => r.Type == "COUNTRY"))
            {
                Button city = Button(row.Name, station.countries, station, nameof(station.OnTrainDepartureClick));
                Text("NameText", city.transform).gameObject.AddComponent<Translator>().key = row.Name;
                Text("LevelText", city.transform);
            }
        }
    }
}
