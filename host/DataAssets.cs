// The data assets: reads the JSON under Data/ into new ScriptableObjects and hands them to DataManager, as the Inspector does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds engine data assets by reflection: Load and LoadItems read a file through Read, and
    /// Create copies each JSON property into the public instance field of the same name, then fills
    /// unset Sprite and GameObject fields.
    /// </summary>
    public static class DataAssets
    {
        /// <summary>
        /// IncludeFields lets nested values be read into public fields, not only properties, and
        /// JsonStringEnumConverter lets enum values appear in the JSON as their names.
        /// </summary>
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        // The folder of the JSON files: Data/ beside the program.
        public static string Folder
        {
            // AppContext.BaseDirectory is the program's base directory, so the path does not
            // change with the current working directory.
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        // Sets every data field of DataManager from new assets; the prefab arrays that no one set stay empty, not null.
        public static void Fill(DataManager dataManager)
        {
            // Each call reads the file named after its type, e.g. Load<ConfigData>() reads
            // Data/ConfigData.json; a missing file or an unknown key throws and ends the fill with
            // the earlier fields already replaced.
            dataManager.configData = Load<ConfigData>();
            dataManager.playerData = Load<PlayerData>();
            dataManager.minerDroneData = Load<DroneData>();
            dataManager.dragonData = Load<DragonData>();
            dataManager.translator = Load<DataSheetTranslator>();
            dataManager.sheetTool = Load<DataSheetTool>();
            dataManager.sheetArmor = Load<DataSheetArmor>();
            dataManager.sheetHelmet = Load<DataSheetHelmet>();
            dataManager.sheetWeapon = Load<DataSheetWeapon>();
            dataManager.sheetBullet = Load<DataSheetBullet>();
            dataManager.sheetMineral = Load<DataSheetMineral>();
            dataManager.sheetGem = Load<DataSheetGem>();
            dataManager.sheetEnemy = Load<DataSheetEnemy>();
            dataManager.sheetQuest = Load<DataSheetQuest>();
            dataManager.sheetMine = Load<DataSheetMine>();
            dataManager.sheetField = Load<DataSheetField>();
            dataManager.sheetFactory = Load<DataSheetFactory>();
            dataManager.sheetSceneLevel = Load<DataSheetSceneLevel>();
            dataManager.sheetBuilding = Load<DataSheetBuilding>();
            dataManager.sheetPet = Load<DataSheetPet>();
            dataManager.sheetDonate = Load<DataSheetDonate>();
            dataManager.items = LoadItems();

            // Only null arrays are replaced, so prefab arrays set before this call are kept.
            if (dataManager.enemyPrefabs == null)
            {
                dataManager.enemyPrefabs = new Enemy[0];
            }
            if (dataManager.enemyBulletPrefabs == null)
            {
                dataManager.enemyBulletPrefabs = new EnemyBullet[0];
            }
            if (dataManager.mineTrapPrefabs == null)
            {
                dataManager.mineTrapPrefabs = new MineTrap[0];
            }
        }

        // A new asset of type T from the file named after T.
        public static T Load<T>() where T : ScriptableObject
        {
            using (JsonDocument document = Read(typeof(T).Name))
            {
                // The root must be a JSON object, since Create enumerates its properties.
                return (T)Create(typeof(T), document.RootElement);
            }
        }

        // The items: a new ItemData for each element of ItemData.json.
        public static ItemData[] LoadItems()
        {
            var items = new List<ItemData>();
            using (JsonDocument document = Read(nameof(ItemData)))
            {
                // The root must be an array; an empty array yields an empty ItemData[] rather than
                // null.
                foreach (JsonElement element in document.RootElement.EnumerateArray())
                {
                    items.Add((ItemData)Create(typeof(ItemData), element));
                }
            }
            return items.ToArray();
        }

        static JsonDocument Read(string file)
        {
            // The name gets .json appended, so Read("ItemData") opens Data/ItemData.json; invalid
            // JSON makes Parse throw.
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, file + ".json")));
        }

        // Fills the fields by their names; a Sprite or GameObject left unset becomes a blank one named after the asset.
        static ScriptableObject Create(Type type, JsonElement element)
        {
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            foreach (JsonProperty property in element.EnumerateObject())
            {
                // The key name sets the object's name, which is a property of UnityEngine.Object,
                // not a field, so GetField would not find it.
                if (property.Name == "name")
                {
                    asset.name = property.Value.GetString();
                    continue;
                }
                // The lookup is case-sensitive and sees only public instance fields, so a key must
                // match a field's name exactly.
                FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    throw new InvalidDataException(type.Name + " has no field " + property.Name);
                }
                // A JSON null stores null here, which the second pass may then replace for a
                // Sprite or GameObject field.
                field.SetValue(asset, property.Value.Deserialize(field.FieldType, Options));
            }

            // This pass runs after every key is applied, so asset.name is final even when the name
            // key comes last in the JSON.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Any non-null value is kept, whether the JSON set it or the instance started with
                // it; null fields of other types stay null.
                if (field.GetValue(asset) != null)
                {
                    continue;
                }
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(asset, new Sprite { name = asset.name });
                }
                else if (field.FieldType == typeof(GameObject))
                {
                    var model = new GameObject(asset.name);
                    EngineLoop.MakeAsset(model);
                    field.SetValue(asset, model);
                }
            }
            return asset;
        }
    }
}
