/*
 * Keeps one game-data object alive across scene loads and links the data sheet assets, the item
 * and prefab arrays set in the inspector, and the values stored in PlayerPrefs. On Awake it claims
 * the static Instance, loads the config, and runs GenerateData, which copies sheet prices and
 * cities onto each item and builds the name-to-index dictionaries that the lookups read. Player
 * state moves through LoadPlayerData and SavePlayerData. NewGameWithPlayer wipes PlayerPrefs and
 * writes starting values. Items can be looked up by name only after LoadItemData has filled
 * itemDictionary. The other methods search the first list of each sheet in order, convert between
 * Gate values and scene name strings, and set where the player starts.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Component whose public methods read and write the configData, playerData, minerDroneData and
/// dragonData fields in memory. These fields move to and from PlayerPrefs only when a Load or Save
/// method is called.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; any later copy destroys its own GameObject, so this keeps
    /// pointing at the first one. It is null until that Awake has run.
    /// </summary>
    public static DataManager Instance;

    /// <summary>
    /// Runtime state objects assigned in the inspector. Load methods fill them from PlayerPrefs and
    /// Save methods write them back; nothing here saves automatically when they change.
    /// </summary>
    [Header("Data")]
    public ConfigData configData;
    public PlayerData playerData;
    public DroneData minerDroneData;
    public DragonData dragonData;

    /// <summary>
    /// Its first list holds Key, Korean and English columns; GenerateData indexes it by Key so
    /// GetTranslation can reach a row without searching.
    /// </summary>
    [Header("Translator")]
    public DataSheetTranslator translator;

    /// <summary>
    /// Hidden fields that hold a choice passed between callers; this class only declares them and
    /// never reads or resets them, so a value stays until something overwrites it.
    /// </summary>
    [Header("Param Passing")]
    [HideInInspector]
    public string quester; //퀘스트를 선택하면 그 사람의 이름을 넘겨준다.
    [HideInInspector]
    public ItemCategory craftMode; //제작 아이템 모드 (제작하기 vs 제작필요정보)
    [HideInInspector]
    public Gate craftCity; //제작할 곳 이름
    [HideInInspector]
    public bool craftGunType;
    [HideInInspector]
    public ItemCategory buyMode; //사 도구 모드
    [HideInInspector]
    public Gate buyCity; //구매할 곳 이름
    [HideInInspector]
    public bool minerGuestHouse;

    /// <summary>
    /// Each sheet is read only through sheets[0].list. The lookups scan that list in order and
    /// return the first row whose name column compares equal, so a later row with the same name is
    /// never returned.
    /// </summary>
    [Header("Data Sheet")]
    public DataSheetTool sheetTool;
    public DataSheetArmor sheetArmor;
    public DataSheetHelmet sheetHelmet;
    public DataSheetWeapon sheetWeapon;
    public DataSheetBullet sheetBullet;
    public DataSheetMineral sheetMineral;
    public DataSheetGem sheetGem;
    public DataSheetEnemy sheetEnemy;
    public DataSheetQuest sheetQuest;
    public DataSheetMine sheetMine;
    public DataSheetField sheetField;
    public DataSheetFactory sheetFactory;
    public DataSheetSceneLevel sheetSceneLevel;
    public DataSheetBuilding sheetBuilding;
    public DataSheetPet sheetPet;
    public DataSheetDonate sheetDonate;

    /// <summary>
    /// Each ItemData gets its access city and its prices from its matching sheet row in
    /// GenerateData, and its amount from PlayerPrefs under its own name in LoadItemData. Names must
    /// be unique, or building itemDictionary throws.
    /// </summary>
    [Header("Items")]
    public ItemData[] items;

    /// <summary>
    /// Indexed by GameObject name in enemyPrefabDictionary; the numbers GetEnemyPrefabIdx returns
    /// are positions in this array, and duplicate names make GenerateData throw.
    /// </summary>
    [Header("Enemy")]
    public Enemy[] enemyPrefabs;

    /// <summary>
    /// Searched by name on every GetEnemyBulletPrefab call; no dictionary is built for this array.
    /// </summary>
    [Header("EnemyBullet")]
    public EnemyBullet[] enemyBulletPrefabs;

    /// <summary>
    /// Searched by GameObject name on every GetMineTrap call, first match returned.
    /// </summary>
    [Header("Mine Trap")]
    public MineTrap[] mineTrapPrefabs;

    /// <summary>
    /// Item name to index in items. Only LoadItemData fills it, so GetItemData returns null for
    /// every name until LoadPlayerData or NewGameWithPlayer has run.
    /// </summary>
    private Dictionary<string, int> itemDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Translator Key to row index in translator.sheets[0].list, rebuilt from scratch by
    /// GenerateData.
    /// </summary>
    private Dictionary<string, int> translationDictionary = new Dictionary<string, int>();

    /// <summary>
    /// Enemy sheet Name to row index in sheetEnemy.sheets[0].list, read by GetEnemyData.
    /// </summary>
    private Dictionary<string, int> enemyDictionary = new Dictionary<string, int>();
    /// <summary>
    /// Enemy prefab name to index in enemyPrefabs, read by GetEnemyPrefabIdx.
    /// </summary>
    private Dictionary<string, int> enemyPrefabDictionary = new Dictionary<string, int>();

    private StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// The first instance registers itself and survives scene loads. Any later instance destroys
    /// itself and returns before touching data, so only the surviving instance loads the config and
    /// runs GenerateData.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            // Destroy takes effect only at the end of the frame, so the return is what stops this
            // duplicate from reloading the config and rebuilding the shared dictionaries.
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        // Awake loads only the config and the sheet-derived data. Player data is not loaded here,
        // so items keep amount 0 and itemDictionary stays empty until LoadPlayerData or
        // NewGameWithPlayer is called.
        LoadConfigData();

        GenerateData();
    }

    /// <summary>
    /// Copies language and camera settings from PlayerPrefs into configData. When a key is missing
    /// it falls back to field of view 60, orthographic size 5, and orthographic on.
    /// </summary>
    public void LoadConfigData()
    {
        configData.language = PlayerPrefs.GetString("Language", string.Empty);
        // GetString returns the given empty default for a missing key, so empty means no language
        // has been saved. The device language then picks Korean or English, and that choice is
        // written back so later loads reuse it.
        if (configData.language == string.Empty)
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                configData.language = "Korean";
                PlayerPrefs.SetString("Language", configData.language);
            }
            else
            {
                configData.language = "English";
                PlayerPrefs.SetString("Language", configData.language);
            }
        }
        configData.camFieldOfView = PlayerPrefs.GetFloat("FieldOfView", 60f);
        configData.camOrthographicSize = PlayerPrefs.GetFloat("OrthographicSize", 5f);
        // Stored as an int because PlayerPrefs has no bool. Only 1 reads as orthographic, so a
        // stored 0 or any other number means perspective; a missing key defaults to 1.
        configData.isOrthographic = PlayerPrefs.GetInt("Orthographic", 1) == 1 ? true : false;
    }

    /// <summary>
    /// Writes configData back under the same four keys LoadConfigData reads. It does not call
    /// PlayerPrefs.Save, so reaching disk depends on a later Save call or on Unity saving when the
    /// application quits.
    /// </summary>
    public void SaveConfigData()
    {
        PlayerPrefs.SetString("Language", configData.language);
        PlayerPrefs.SetFloat("FieldOfView", configData.camFieldOfView);
        PlayerPrefs.SetFloat("OrthographicSize", configData.camOrthographicSize);
        int isOrthographic = configData.isOrthographic ? 1 : 0;
        PlayerPrefs.SetInt("Orthographic", isOrthographic);
    }

    /// <summary>
    /// Fills playerData from PlayerPrefs, then reloads dragon, drone, item and config data, so one
    /// call brings every runtime object in line with storage. Missing int keys read as 0 and
    /// missing strings as empty, so with no saved game this gives level 0, the PlayerType whose
    /// value is 0, and no equipment.
    /// </summary>
    public void LoadPlayerData()
    {
        playerData.characterType = (PlayerType)PlayerPrefs.GetInt("CharacterType");
        // Money is stored as text, and SavePlayerData writes it with ToString. A stored value that
        // double.Parse cannot read throws here and stops the rest of the load.
        string strCoins = PlayerPrefs.GetString("Money", "0");

        playerData.coin = double.Parse(strCoins);
        playerData.level = PlayerPrefs.GetInt("Level");

        playerData.hp = PlayerPrefs.GetInt("Hp");
        playerData.maxHp = PlayerPrefs.GetInt("MaxHp");
        // Hp is forced into range using playerData.tMaxHp: a stored value of 0 or below, or one
        // above tMaxHp, becomes tMaxHp. So a character saved at 0 hp loads at tMaxHp.
        if (playerData.hp <= 0 || playerData.hp > playerData.tMaxHp)
        {
            playerData.hp = playerData.tMaxHp;
        }
        playerData.exp = PlayerPrefs.GetInt("CurrentExp");
        playerData.maxExp = PlayerPrefs.GetInt("MaxExp");
        playerData.remainPoints = PlayerPrefs.GetInt("RemainPoints");
        playerData.remainPotion = PlayerPrefs.GetInt("PlayerPotion", 0);
        playerData.strength = PlayerPrefs.GetInt("Strength");
        playerData.defence = PlayerPrefs.GetInt("Defence");
        playerData.mining = PlayerPrefs.GetInt("Mining");
        playerData.avoid = PlayerPrefs.GetInt("Avoid");
        playerData.luck = PlayerPrefs.GetInt("Luck");

        playerData.weapon = PlayerPrefs.GetString("EquipWeapon");
        playerData.tool = PlayerPrefs.GetString("EquipTool");
        playerData.armor = PlayerPrefs.GetString("EquipArmor");
        playerData.helmet = PlayerPrefs.GetString("EquipHelmet");
        playerData.gem = PlayerPrefs.GetString("EquipGem");
        playerData.sword = PlayerPrefs.GetString("EquipSword");
        playerData.gun = PlayerPrefs.GetString("EquipGun");

        // These defaults apply only when a key is missing. NewGameWithPlayer writes its own
        // MineType, CurrentFloor and start values, so a new game reads those instead.
        playerData.mineType = (Gate)PlayerPrefs.GetInt("MineType", 0);
        playerData.currentFloor = PlayerPrefs.GetInt("CurrentFloor", 0);

        playerData.startSceneName = (Gate)PlayerPrefs.GetInt("StartSceneName", 2);
        playerData.startScenePosition = (Gate)PlayerPrefs.GetInt("StartScenePosition", 3);

        // These bonuses are not stored; each load recomputes them from the character type. SOLIDER
        // gets hpPercent 50, MINER gets defencePercent 50, every other type keeps 0, and
        // bossChance always restarts at 0.
        playerData.bossChance = 0;
        playerData.hpPercent = 0;
        playerData.defencePercent = 0;
        if (playerData.characterType == PlayerType.SOLIDER)
        {
            playerData.hpPercent = 50;
        }
        else if (playerData.characterType == PlayerType.MINER)
        {
            playerData.defencePercent = 50;
        }

        // LoadItemData also rebuilds itemDictionary, which GetItemData and GetEquipedItemData
        // depend on. LoadConfigData runs again, so any unsaved change to configData is replaced by
        // the stored values.
        LoadDragonData();
        LoadDroneData();
        LoadItemData();
        LoadConfigData();
    }

    /// <summary>
    /// Starts a fresh save for the given character type. PlayerPrefs.DeleteAll removes every key,
    /// including settings, unlock counts and MissionToMarsGateOpen. SaveConfigData then writes the
    /// in-memory config straight back, so settings survive the wipe.
    /// </summary>
    public void NewGameWithPlayer(PlayerType type)
    {
        PlayerPrefs.DeleteAll();
        SaveConfigData();
        // Starting stats per type. Each set sums to 20 (SOLIDER 8+3+3+5+1), the same base that
        // ResetPlayerStat subtracts when it refunds points. A type without a case writes no stat
        // keys, so they read back as 0.
        switch (type)
        {
            case PlayerType.SOLIDER:
                PlayerPrefs.SetInt("Strength", 8);
                PlayerPrefs.SetInt("Defence", 3);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 5);
                PlayerPrefs.SetInt("Luck", 1);
                break;
            case PlayerType.MINER:
                PlayerPrefs.SetInt("Strength", 4);
                PlayerPrefs.SetInt("Defence", 3);
                PlayerPrefs.SetInt("Mining", 8);
                PlayerPrefs.SetInt("Avoid", 1);
                PlayerPrefs.SetInt("Luck", 4);
                break;
            case PlayerType.EXPLORER:
                PlayerPrefs.SetInt("Strength", 4);
                PlayerPrefs.SetInt("Defence", 8);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 4);
                PlayerPrefs.SetInt("Luck", 1);
                break;
            case PlayerType.SNIPER:
                PlayerPrefs.SetInt("Strength", 5);
                PlayerPrefs.SetInt("Defence", 5);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 6);
                PlayerPrefs.SetInt("Luck", 1);
                break;
        }

        // Fixed starting values shared by every type: level 1, Hp and MaxHp 100, CurrentExp 0,
        // MaxExp 50, and 9 potions. MineType, StartSceneName and StartScenePosition are stored as
        // raw Gate numbers that LoadPlayerData casts back.
        PlayerPrefs.SetInt("CharacterType", (int)type);
        PlayerPrefs.SetInt("Level", 1);
        PlayerPrefs.SetInt("Versioning", 2);
        PlayerPrefs.SetString("Money", "0");
        PlayerPrefs.SetInt("Hp", 100);
        PlayerPrefs.SetInt("MaxHp", 100);
        PlayerPrefs.SetInt("CurrentExp", 0);
        PlayerPrefs.SetInt("MaxExp", 50);
        PlayerPrefs.SetInt("RemainPoints", 0);
        PlayerPrefs.SetInt("PlayerPotion", 9);
        PlayerPrefs.SetInt("MineType", 301);
        PlayerPrefs.SetInt("CurrentFloor", 0);
        PlayerPrefs.SetInt("StartSceneName", 2);
        PlayerPrefs.SetInt("StartScenePosition", 3);

        //CLEAR ITEMS
        for (int i = 0; i < items.Length; ++i)
        {
            // Each item count is stored under the item's own name, the same key LoadItemData and
            // SaveItemData use. Zeroing both the key and the in-memory amount keeps the two
            // matched.
            PlayerPrefs.SetInt(items[i].name, 0);
            items[i].amount = 0;
        }

        //CLEAR ENEMIES
        int len = sheetEnemy.sheets[0].list.Count;
        // Enemy names from the sheet are used directly as PlayerPrefs keys and set to 0 here. They
        // share one key space with the fixed keys and the item names.
        for (int i = 0; i < len; ++i)
        {
            PlayerPrefs.SetInt(sheetEnemy.sheets[0].list[i].Name, 0);
        }

        //CLEAR QUESTS
        for (int i = 0; i < sheetQuest.sheets[0].list.Count; ++i)
        {
            // Resets the key named by each quest row's Quester column; SaveQuestData later sets a
            // key like this to 1.
            PlayerPrefs.SetInt(sheetQuest.sheets[0].list[i].Quester, 0);
        }

        // Only dragon, config, drone and item data are reloaded here. playerData still holds its
        // earlier values until LoadPlayerData copies the values written above into it.
        LoadDragonData();
        LoadConfigData();
        LoadDroneData();
        LoadItemData();
    }

    /// <summary>
    /// Writes playerData to the keys LoadPlayerData reads. hpPercent, defencePercent and bossChance
    /// are not written because they are rebuilt on each load. It does not call PlayerPrefs.Save.
    /// </summary>
    public void SavePlayerData()
    {
        PlayerPrefs.SetInt("CharacterType", (int)playerData.characterType);
        PlayerPrefs.SetInt("Level", playerData.level);

        // Money is stored as text and read back with double.Parse in LoadPlayerData.
        PlayerPrefs.SetString("Money", playerData.coin.ToString());

        PlayerPrefs.SetInt("Hp", playerData.hp);
        PlayerPrefs.SetInt("MaxHp", playerData.maxHp);
        PlayerPrefs.SetInt("CurrentExp", playerData.exp);
        PlayerPrefs.SetInt("MaxExp", playerData.maxExp);
        PlayerPrefs.SetInt("RemainPoints", playerData.remainPoints);
        PlayerPrefs.SetInt("Strength", playerData.strength);
        PlayerPrefs.SetInt("Defence", playerData.defence);
        PlayerPrefs.SetInt("Mining", playerData.mining);
        PlayerPrefs.SetInt("Avoid", playerData.avoid);
        PlayerPrefs.SetInt("Luck", playerData.luck);

        PlayerPrefs.SetString("EquipWeapon", playerData.weapon);
        PlayerPrefs.SetString("EquipTool", playerData.tool);
        PlayerPrefs.SetString("EquipArmor", playerData.armor);
        PlayerPrefs.SetString("EquipHelmet", playerData.helmet);
        PlayerPrefs.SetString("EquipGem", playerData.gem);
        PlayerPrefs.SetString("EquipSword", playerData.sword);
        PlayerPrefs.SetString("EquipGun", playerData.gun);

        // Gates are stored as their int values, so renumbering the Gate enum would change what
        // existing saves load as.
        PlayerPrefs.SetInt("MineType", (int)playerData.mineType);
        PlayerPrefs.SetInt("CurrentFloor", playerData.currentFloor);

        PlayerPrefs.SetInt("StartSceneName", (int)playerData.startSceneName);
        PlayerPrefs.SetInt("StartScenePosition", (int)playerData.startScenePosition);
    }

    /// <summary>
    /// A max-drone receipt from IAPManager overrides the stored values with ownership and level
    /// 200. Otherwise the stored ownership (0 if missing) and level (1 if missing) are used.
    /// IAPManager.Instance is dereferenced, so it must be set before any load runs.
    /// </summary>
    private void LoadDroneData()
    {
        if (IAPManager.Instance.HasReceiptMaxMinerDrone())
        {
            minerDroneData.hasDrone = 1;
            minerDroneData.level = 200;
        }
        else
        {
            minerDroneData.hasDrone = PlayerPrefs.GetInt("MinerDroneOwn", 0);
            minerDroneData.level = PlayerPrefs.GetInt("MinerDroneLevel", 1);
        }
    }

    /// <summary>
    /// Same pattern as LoadDroneData: the max-dragon receipt gives ownership and level 99.
    /// Otherwise DragonOwn and DragonLevel are read, with defaults 0 and 1.
    /// </summary>
    private void LoadDragonData()
    {
        if (IAPManager.Instance.HasReceiptMaxDragon())
        {
            dragonData.hasDragon = 1;
            dragonData.level = 99;
        }
        else
        {
            dragonData.hasDragon = PlayerPrefs.GetInt("DragonOwn", 0);
            dragonData.level = PlayerPrefs.GetInt("DragonLevel", 1);
        }
    }

    /// <summary>
    /// Reads each item's amount from PlayerPrefs under its name (0 if missing) and rebuilds
    /// itemDictionary from scratch. Clearing first lets this run repeatedly; two items with the
    /// same name make Add throw and leave the dictionary partly built.
    /// </summary>
    private void LoadItemData()
    {
        itemDictionary.Clear();
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].amount = PlayerPrefs.GetInt(items[i].name, 0);
            itemDictionary.Add(items[i].name, i);
        }
    }

    /// <summary>
    /// Writes every item's amount under its name, not only the changed ones; LoadItemData reads the
    /// same keys back.
    /// </summary>
    public void SaveItemData()
    {
        for (int i = 0; i < items.Length; ++i)
        {
            PlayerPrefs.SetInt(items[i].name, items[i].amount);
        }
    }

    /// <summary>
    /// Uses the row index recorded by GenerateData; returns null for a name that is not in the
    /// enemy sheet.
    /// </summary>
    public DataSheetEnemy.Param GetEnemyData(string enemyName)
    {
        if (enemyDictionary.ContainsKey(enemyName))
        {
            int index = enemyDictionary[enemyName];
            return sheetEnemy.sheets[0].list[index];
        }
        return null;
    }

    /// <summary>
    /// Returns null when the name is unknown or itemDictionary has not been filled yet. A null name
    /// makes ContainsKey throw.
    /// </summary>
    public ItemData GetItemData(string itemName)
    {
        if (itemDictionary.ContainsKey(itemName))
        {
            return items[itemDictionary[itemName]];
        }
        return null;
    }

    /// <summary>
    /// Same lookup through itemDictionary as GetItemData, with the same null result for unknown
    /// names.
    /// </summary>
    public ItemData GetItemDataViaDictionary(string itemName)
    {
        if (itemDictionary.ContainsKey(itemName))
        {
            return items[itemDictionary[itemName]];
        }

        return null;
    }

    /// <summary>
    /// Marks a quest done by storing 1 under the given name, without calling PlayerPrefs.Save.
    /// </summary>
    public void SaveQuestData(string questName)
    {
        PlayerPrefs.SetInt(questName, 1);
    }

    /// <summary>
    /// Looks up the item equipped in the slot for the given category. Only WEAPON, TOOL, ARMOR,
    /// HELMET and GEM are handled. Any other category, or an empty or unknown equipped name, gives
    /// null, and playerData.sword and playerData.gun cannot be reached from here.
    /// </summary>
    public ItemData GetEquipedItemData(ItemCategory category)
    {
        switch (category)
        {
            case ItemCategory.WEAPON:
                {
                    return GetItemData(playerData.weapon);
                }
            case ItemCategory.TOOL:
                {
                    return GetItemData(playerData.tool);
                }
            case ItemCategory.ARMOR:
                {
                    return GetItemData(playerData.armor);
                }
            case ItemCategory.HELMET:
                {
                    return GetItemData(playerData.helmet);
                }
            case ItemCategory.GEM:
                {
                    return GetItemData(playerData.gem);
                }
        }

        return null;
    }

    /// <summary>
    /// Raises the stored unlock count for the current mine by one, but only when the player is on
    /// the highest unlocked floor, so replaying a lower floor changes nothing. With 10 floors in
    /// the sheet, stored 3 and currentFloor 3 gives 4; stored 3 with currentFloor 1 leaves 3.
    /// </summary>
    public void UnlockNextFloor()
    {
        string sceneName = GetSceneNameFromGate(playerData.mineType);
        // The key is "unlocked" plus the scene name, for example unlockedGoldMine for
        // Gate.GOLD_MINE.
        string unlockName = "unlocked" + sceneName;

        // A missing key reads as 0, so at first only currentFloor 0 can raise the count.
        int unlockedNumber = PlayerPrefs.GetInt(unlockName, 0);
        if (unlockedNumber == playerData.currentFloor)
        {
            unlockedNumber += 1;
            //keep max 
            int maxFloors = GetMaxFloors(playerData.mineType);
            // The count is capped at maxFloors + 1, one past the last floor. With 3 floors, stored
            // 3 at floor 3 becomes 4, the cap; from then on the equality test fails for every
            // currentFloor below 4, so the count stays there.
            if(unlockedNumber > maxFloors)
            {
                unlockedNumber = maxFloors +1;
            }
            PlayerPrefs.SetInt(unlockName, unlockedNumber);
        }
    }

    /// <summary>
    /// Counts mine-sheet rows whose Name contains the mine's scene name, such as GoldMine01 and
    /// GoldMine02, the names GetMineData builds. The test is containment, not equality. No matching
    /// rows gives 0, which makes the cap in UnlockNextFloor 1.
    /// </summary>
    public int GetMaxFloors(Gate mine)
    {
        string name = GetSceneNameFromGate(mine);
        int cnt = 0;
        for(int i=0; i<sheetMine.sheets[0].list.Count; ++i)
        {
            if(sheetMine.sheets[0].list[i].Name.Contains(name))
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Returns the first quest row whose Quester equals the given name, or null when none does.
    /// </summary>
    public DataSheetQuest.Param GetQuestData(string quester)
    {
        int len = sheetQuest.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetQuest.sheets[0].list[i].Quester.CompareTo(quester) == 0)
            {
                return sheetQuest.sheets[0].list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first building row whose Building column equals the given name, or null when
    /// none does.
    /// </summary>
    public DataSheetBuilding.Param GetBuildingData(string building)
    {
        int len = sheetBuilding.sheets[0].list.Count;
        for(int i=0; i<len; ++i)
        {
            if(sheetBuilding.sheets[0].list[i].Building.CompareTo(building) == 0)
            {
                return sheetBuilding.sheets[0].list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Converts the gate to its scene name and passes it to the string overload, so a gate that
    /// GetSceneNameFromGate does not list searches for MyHome.
    /// </summary>
    public DataSheetField.Param GetFieldData(Gate field)
    {
        string sceneName = GetSceneNameFromGate(field);
        return GetFieldData(sceneName);
    }

    /// <summary>
    /// Returns the first field row whose Name equals the given scene name, or null when none does.
    /// </summary>
    public DataSheetField.Param GetFieldData(string field)
    {
        int len = sheetField.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetField.sheets[0].list[i].Name.CompareTo(field) == 0)
            {
                return sheetField.sheets[0].list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The floor index is zero-based, and the row name is the scene name plus index + 1 padded to
    /// two digits. For GOLD_MINE, index 0 looks up GoldMine01 and index 9 looks up GoldMine10.
    /// Index 99 gives GoldMine100, because D2 sets only a minimum width.
    /// </summary>
    public DataSheetMine.Param GetMineData(Gate mine, int index)
    {
        string sceneName = GetSceneNameFromGate(mine);
        string gateName = $"{sceneName}{(index + 1):D2}";
        return GetMineData(gateName);
    }

    /// <summary>
    /// Returns null when no row has that name, for example a floor number past the last row for the
    /// mine.
    /// </summary>
    public DataSheetMine.Param GetMineData(string mineName)
    {
        int len = sheetMine.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetMine.sheets[0].list[i].Name.CompareTo(mineName) == 0)
            {
                return sheetMine.sheets[0].list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first factory row whose FactoryName equals the given name, or null when none
    /// does.
    /// </summary>
    public DataSheetFactory.Param GetFactory(string factoryName)
    {
        int len = sheetFactory.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetFactory.sheets[0].list[i].FactoryName.CompareTo(factoryName) == 0)
            {
                return sheetFactory.sheets[0].list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Matches the given name against each trap prefab's GameObject name; returns null when none
    /// matches.
    /// </summary>
    public MineTrap GetMineTrap(string trap)
    {
        int len = mineTrapPrefabs.Length;
        for (int i = 0; i < len; ++i)
        {
            if (mineTrapPrefabs[i].name.CompareTo(trap) == 0)
            {
                return mineTrapPrefabs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds everything derived from the sheets and prefab arrays: the translation index, each
    /// item's sheet values, and both enemy indexes. Each dictionary is cleared first, so running
    /// this again is allowed. A repeated key in any source makes Add throw and stops the rest of
    /// the method.
    /// </summary>
    public void GenerateData()
    {
        translationDictionary.Clear();
        int len = translator.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            DataSheetTranslator.Param param = translator.sheets[0].list[i];
            translationDictionary.Add(param.Key, i);
        }

        len = items.Length;
        for (int i = 0; i < len; ++i)
        {
            // Resets amounts to 0. Only LoadItemData brings stored counts back, so calling
            // GenerateData after a load leaves every in-memory amount at 0 until the next load.
            items[i].amount = 0;

            // The category chooses which sheet supplies the values. A category without a case
            // keeps its inspector values, and so does an item whose name has no row in its sheet.
            switch (items[i].category)
            {
                case ItemCategory.WEAPON:
                    {
                        ApplyWeaponData(i);
                        break;
                    }
                case ItemCategory.TOOL:
                    {
                        ApplyToolData(i);
                        break;
                    }
                case ItemCategory.ARMOR:
                    {
                        ApplyArmorData(i);
                        break;
                    }
                case ItemCategory.MINERAL:
                    {
                        ApplyMineralData(i);
                        break;
                    }
                case ItemCategory.BULLET:
                    {
                        ApplyBulletData(i);
                        break;
                    }
                case ItemCategory.HELMET:
                    {
                        ApplyHelmetData(i);
                        break;
                    }
                case ItemCategory.GEM:
                    {
                        ApplyGemData(i);
                        break;
                    }
            }
        }

        enemyPrefabDictionary.Clear();
        len = enemyPrefabs.Length;
        for (int i = 0; i < len; ++i)
        {
            // Keyed by prefab GameObject name; two prefabs with the same name make Add throw.
            enemyPrefabDictionary.Add(enemyPrefabs[i].name, i);
        }

        enemyDictionary.Clear();
        len = sheetEnemy.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            // Keyed by the enemy sheet's Name column; GetEnemyData reads the row back by this
            // index.
            enemyDictionary.Add(sheetEnemy.sheets[0].list[i].Name, i);
        }
    }

    /// <summary>
    /// Turns a place name into startSceneName and picks startScenePosition. For a city the position
    /// is that city's station gate. For a mine it is the city or area gate tied to the mine, so
    /// "Siberia" gives scene SIBERIA at position RUSSIA.
    /// </summary>
    public void SetDestination(string name)
    {
        // GetAccessCity needs the scene spelling, such as CentralAsia, not the enum name. An
        // unknown name sets startSceneName to Gate.ANY, and a gate without a case below leaves
        // startScenePosition as it was.
        playerData.startSceneName = GetAccessCity(name);
        
        switch(playerData.startSceneName)
        {
            // City cases: each sets the position to that city's station gate.
            case Gate.CENTRAL_ASIA: playerData.startScenePosition = Gate.CENTRAL_ASIA_STATION; return;
            case Gate.KOREA: playerData.startScenePosition = Gate.KOREA_STATION; return;
            case Gate.JAPAN: playerData.startScenePosition = Gate.JAPAN_STATION; return;
            case Gate.AUSTRALIA: playerData.startScenePosition = Gate.AUSTRALIA_STATION; return;
            case Gate.NEW_ZEALAND: playerData.startScenePosition = Gate.NEW_ZEALAND_STATION; return;
            case Gate.CHINA: playerData.startScenePosition = Gate.CHINA_STATION; return;
            case Gate.RUSSIA: playerData.startScenePosition = Gate.RUSSIA_STATION; return;
            case Gate.INDIA: playerData.startScenePosition = Gate.INDIA_STATION; return;
            case Gate.SAUDIARBIA: playerData.startScenePosition = Gate.SAUDIARBIA_STATION; return;
            case Gate.EGYPT: playerData.startScenePosition = Gate.EGYPT_STATION; return;
            case Gate.SOUTH_AFRICA: playerData.startScenePosition = Gate.SOUTH_AFRICA_STATION; return;
            case Gate.FRANCE: playerData.startScenePosition = Gate.FRANCE_STATION; return;
            case Gate.GERMANY: playerData.startScenePosition = Gate.GERMANY_STATION; return;
            case Gate.THAILAND: playerData.startScenePosition = Gate.THAILAND_STATION; return;
            case Gate.INDONESIA: playerData.startScenePosition = Gate.INDONESIA_STATION; return;
            case Gate.MEXICO: playerData.startScenePosition = Gate.MEXICO_STATION; return;
            case Gate.PHILIPPINES: playerData.startScenePosition = Gate.PHILIPPINES_STATION; return;
            case Gate.COLOMBIA: playerData.startScenePosition = Gate.COLOMBIA_STATION; return;
            case Gate.ARGENTINA: playerData.startScenePosition = Gate.ARGENTINA_STATION; return;
            case Gate.CHILE: playerData.startScenePosition = Gate.CHILE_STATION; return;
            case Gate.MARS_SECTOR_A: playerData.startScenePosition = Gate.MARS_SECTOR_A_STATION; return;
            case Gate.MARS_SECTOR_D: playerData.startScenePosition = Gate.MARS_SECTOR_D_STATION; return;
            case Gate.MARS_SECTOR_G: playerData.startScenePosition = Gate.MARS_SECTOR_G_STATION; return;
            case Gate.MARS_SECTOR_I: playerData.startScenePosition = Gate.MARS_SECTOR_I_STATION; return;
            case Gate.KINGDOM: playerData.startScenePosition = Gate.KINGDOM_STATION; return;
            case Gate.PERU: playerData.startScenePosition = Gate.PERU_STATION; return;
            case Gate.ENGLAND: playerData.startScenePosition = Gate.ENGLAND_STATION; return;
            case Gate.VIKING: playerData.startScenePosition = Gate.VIKING_STATION; return;
            case Gate.BRAZIL: playerData.startScenePosition = Gate.BRAZIL_STATION; return;
            case Gate.USA: playerData.startScenePosition = Gate.USA_STATION; return;
            case Gate.CANADA: playerData.startScenePosition = Gate.CANADA_STATION; return;
            //MINE
            case Gate.CENTRAL_ASIA_MINE: playerData.startScenePosition = Gate.CENTRAL_ASIA; return;
            case Gate.SIBERIA: playerData.startScenePosition = Gate.RUSSIA; return;
            case Gate.EMPEROR_TOMB: playerData.startScenePosition = Gate.CHINA; return;
            case Gate.TAJ_MAHAL: playerData.startScenePosition = Gate.INDIA; return;
            case Gate.EIFFEL_TOWER: playerData.startScenePosition = Gate.FRANCE; return;
            case Gate.OIL_FIELD: playerData.startScenePosition = Gate.MIDDLE_EAST; return;
            case Gate.PYRAMID: playerData.startScenePosition = Gate.EGYPT; return;
            case Gate.DIAMOND_MINE: playerData.startScenePosition = Gate.SOUTH_AFRICA; return;
            case Gate.GOLD_MINE: playerData.startScenePosition = Gate.AUSTRALIA; return;
            case Gate.STEEL_MINE: playerData.startScenePosition = Gate.ENGLAND; return;
            // Several mines share a target: NUCLEAR_PLANT and YACUJA_BUILDING both give JAPAN, and
            // SMART_COMPANY and LIAR_POLITICIAN both give KOREA.
            case Gate.NUCLEAR_PLANT: playerData.startScenePosition = Gate.JAPAN; return;
            case Gate.SMART_COMPANY: playerData.startScenePosition = Gate.KOREA; return;
            case Gate.CAR_FACTORY: playerData.startScenePosition = Gate.GERMANY; return;
            case Gate.EAST_JUNGLE: playerData.startScenePosition = Gate.THAILAND; return;
            case Gate.YACUJA_BUILDING: playerData.startScenePosition = Gate.JAPAN; return;
            case Gate.CAR_FACTORY_OWNER: playerData.startScenePosition = Gate.GERMANY; return;
            case Gate.LAKE_PAUPO: playerData.startScenePosition = Gate.NEW_ZEALAND; return;
            case Gate.VOLCANO_MT: playerData.startScenePosition = Gate.PACIFIC_OCEAN; return;
            case Gate.INCAN: playerData.startScenePosition = Gate.PERU; return;
            case Gate.MAYA: playerData.startScenePosition = Gate.MEXICO; return;
            case Gate.BANANA_FARM: playerData.startScenePosition = Gate.PHILIPPINES; return;
            case Gate.NIAGARA_MINE: playerData.startScenePosition = Gate.NIAGARA_FALL; return;
            case Gate.MARS_SECTOR_A_MINE: playerData.startScenePosition = Gate.MARS_SECTOR_A; return;
            case Gate.MARS_SECTOR_D_MINE: playerData.startScenePosition = Gate.MARS_SECTOR_D; return;
            case Gate.ANTARCTICA_CAVE: playerData.startScenePosition = Gate.ANTARCTICA; return;
            case Gate.EASTER_TOMB: playerData.startScenePosition = Gate.EASTER_ISLAND; return;
            case Gate.LIAR_POLITICIAN: playerData.startScenePosition = Gate.KOREA; return;
            case Gate.ULURU: playerData.startScenePosition = Gate.AUSTRALIA; return;
            case Gate.ALIEN_SHIP: playerData.startScenePosition = Gate.ALIEN_BASE; return;
            case Gate.NASA: playerData.startScenePosition = Gate.USA; return;
            case Gate.MAPIA_BUILDING: playerData.startScenePosition = Gate.RUSSIA; return;
        }
    }

    /// <summary>
    /// startScenePosition becomes the mine gate itself and startSceneName the city or area scene
    /// that holds it. GOLD_MINE gives scene AUSTRALIA and position GOLD_MINE. For a gate without a
    /// case the position is still set, but startSceneName keeps its old value.
    /// </summary>
    public void SetEsacpeLocation(Gate mine)
    {
        playerData.startScenePosition = mine;

        switch(mine)
        {
            //MINE
            case Gate.CENTRAL_ASIA_MINE: playerData.startSceneName = Gate.CENTRAL_ASIA; return;
            case Gate.SIBERIA: playerData.startSceneName = Gate.RUSSIA; return;
            case Gate.MAPIA_BUILDING: playerData.startSceneName = Gate.RUSSIA; return;
            case Gate.EMPEROR_TOMB: playerData.startSceneName = Gate.CHINA; return;
            case Gate.TAJ_MAHAL: playerData.startSceneName = Gate.INDIA; return;
            case Gate.EIFFEL_TOWER: playerData.startSceneName = Gate.FRANCE; return;
            case Gate.OIL_FIELD: playerData.startSceneName = Gate.MIDDLE_EAST; return;
            case Gate.PYRAMID: playerData.startSceneName = Gate.EGYPT; return;
            case Gate.DIAMOND_MINE: playerData.startSceneName = Gate.SOUTH_AFRICA; return;
            case Gate.GOLD_MINE: playerData.startSceneName = Gate.AUSTRALIA; return;
            case Gate.STEEL_MINE: playerData.startSceneName = Gate.ENGLAND; return;
            case Gate.NUCLEAR_PLANT: playerData.startSceneName = Gate.JAPAN; return;
            case Gate.SMART_COMPANY: playerData.startSceneName = Gate.KOREA; return;
            case Gate.CAR_FACTORY: playerData.startSceneName = Gate.GERMANY; return;
            case Gate.EAST_JUNGLE: playerData.startSceneName = Gate.THAILAND; return;
            case Gate.YACUJA_BUILDING: playerData.startSceneName = Gate.JAPAN; return;
            case Gate.CAR_FACTORY_OWNER: playerData.startSceneName = Gate.GERMANY; return;
            case Gate.LAKE_PAUPO: playerData.startSceneName = Gate.NEW_ZEALAND; return;
            case Gate.VOLCANO_MT: playerData.startSceneName = Gate.PACIFIC_OCEAN; return;
            case Gate.INCAN: playerData.startSceneName = Gate.PERU; return;
            case Gate.MAYA: playerData.startSceneName = Gate.MEXICO; return;
            case Gate.BANANA_FARM: playerData.startSceneName = Gate.PHILIPPINES; return;
            case Gate.NIAGARA_MINE: playerData.startSceneName = Gate.NIAGARA_FALL; return;
            case Gate.MARS_SECTOR_A_MINE: playerData.startSceneName = Gate.MARS_SECTOR_A; return;
            case Gate.MARS_SECTOR_D_MINE: playerData.startSceneName = Gate.MARS_SECTOR_D; return;
            case Gate.ANTARCTICA_CAVE: playerData.startSceneName = Gate.ANTARCTICA; return;
            case Gate.EASTER_TOMB: playerData.startSceneName = Gate.EASTER_ISLAND; return;
            case Gate.LIAR_POLITICIAN: playerData.startSceneName = Gate.KOREA; return;
            case Gate.ULURU: playerData.startSceneName = Gate.AUSTRALIA; return;
            case Gate.ALIEN_SHIP: playerData.startSceneName = Gate.ALIEN_BASE; return;
            case Gate.NASA: playerData.startSceneName = Gate.USA; return;
        }
    }

    /// <summary>
    /// Maps a name string to its Gate by comparing it against each spelling in turn; the first
    /// match wins. The spellings mostly mirror GetSceneNameFromGate, including TaxiCompanyOwner for
    /// CAR_FACTORY_OWNER and LakeTaupo for LAKE_PAUPO. A null string throws on the first CompareTo.
    /// </summary>
    public Gate GetAccessCity(string accessCity)
    {
        // UNDEFIEND, as spelled here, is the only string that yields Gate.UNDEFINED.
        if (accessCity.CompareTo("UNDEFIEND") == 0)
        {
            return Gate.UNDEFINED;
        }
        else if (accessCity.CompareTo("CentralAsia") == 0)
        {
            return Gate.CENTRAL_ASIA;
        }
        else if (accessCity.CompareTo("Korea") == 0)
        {
            return Gate.KOREA;
        }
        else if (accessCity.CompareTo("Japan") == 0)
        {
            return Gate.JAPAN;
        }
        else if (accessCity.CompareTo("Australia") == 0)
        {
            return Gate.AUSTRALIA;
        }
        else if (accessCity.CompareTo("NewZealand") == 0)
        {
            return Gate.NEW_ZEALAND;
        }
        else if (accessCity.CompareTo("China") == 0)
        {
            return Gate.CHINA;
        }else if (accessCity.CompareTo("Russia") == 0)
        {
            return Gate.RUSSIA;
        }else if (accessCity.CompareTo("India") == 0)
        {
            return Gate.INDIA;
        }else if (accessCity.CompareTo("Saudiarbia") == 0)
        {
            return Gate.SAUDIARBIA;
        }else if (accessCity.CompareTo("Egypt") == 0)
        {
            return Gate.EGYPT;
        }else if (accessCity.CompareTo("SouthAfrica") == 0)
        {
            return Gate.SOUTH_AFRICA;
        }else if (accessCity.CompareTo("France") == 0)
        {
            return Gate.FRANCE;
        }
        else if (accessCity.CompareTo("Germany") == 0)
        {
            return Gate.GERMANY;
        }
        else if (accessCity.CompareTo("Thailand") == 0)
        {
            return Gate.THAILAND;
        }
        else if (accessCity.CompareTo("Indonesia") == 0)
        {
            return Gate.INDONESIA;
        }
        else if (accessCity.CompareTo("Mexico") == 0)
        {
            return Gate.MEXICO;
        }
        else if (accessCity.CompareTo("Philippines") == 0)
        {
            return Gate.PHILIPPINES;
        }else if (accessCity.CompareTo("Colombia") == 0)
        {
            return Gate.COLOMBIA;
        }else if (accessCity.CompareTo("Argentina") == 0)
        {
            return Gate.ARGENTINA;
        }else if(accessCity.CompareTo("CoffeeFarm") == 0)
        {
            return Gate.COFFEE_FARM;
        }else if(accessCity.CompareTo("Pampas") == 0)
        {
            return Gate.PAMPAS;
        }else if(accessCity.CompareTo("EasterIsland") == 0)
        {
            return Gate.EASTER_ISLAND;
        }else if(accessCity.CompareTo("UyuniDesert") == 0)
        {
            return Gate.UYUNI_DESERT;
        }else if(accessCity.CompareTo("BalticSea") == 0)
        {
            return Gate.BALTIC_SEA;
        }
        else if(accessCity.CompareTo("NorthPole") == 0)
        {
            return Gate.NORTH_POLE;
        }
        else if (accessCity.CompareTo("MarsSectorA") == 0)
        {
            return Gate.MARS_SECTOR_A;
        }
        else if (accessCity.CompareTo("MarsSectorB") == 0)
        {
            return Gate.MARS_SECTOR_B;
        }
        else if (accessCity.CompareTo("MarsSectorC") == 0)
        {
            return Gate.MARS_SECTOR_C;
        }
        else if (accessCity.CompareTo("MarsSectorD") == 0)
        {
            return Gate.MARS_SECTOR_D;
        }
        else if (accessCity.CompareTo("MarsSectorE") == 0)
        {
            return Gate.MARS_SECTOR_E;
        }
        else if (accessCity.CompareTo("MarsSectorF") == 0)
        {
            return Gate.MARS_SECTOR_F;
        }
        else if (accessCity.CompareTo("MarsSectorG") == 0)
        {
            return Gate.MARS_SECTOR_G;
        }
        else if (accessCity.CompareTo("MarsSectorH") == 0)
        {
            return Gate.MARS_SECTOR_H;
        }
        else if (accessCity.CompareTo("MarsSectorI") == 0)
        {
            return Gate.MARS_SECTOR_I;
        }
        else if (accessCity.CompareTo("Mars") == 0)
        {
            return Gate.MARS;
        }
        else if (accessCity.CompareTo("Kingdom") == 0)
        {
            return Gate.KINGDOM;
        }
        else if (accessCity.CompareTo("Peru") == 0)
        {
            return Gate.PERU;
        }
        else if (accessCity.CompareTo("England") == 0)
        {
            return Gate.ENGLAND;
        }
        else if (accessCity.CompareTo("Viking") == 0)
        {
            return Gate.VIKING;
        }
        else if (accessCity.CompareTo("Brazil") == 0)
        {
            return Gate.BRAZIL;
        }
        else if (accessCity.CompareTo("USA") == 0)
        {
            return Gate.USA;
        }
        else if (accessCity.CompareTo("Canada") == 0)
        {
            return Gate.CANADA;
        }
        else if (accessCity.CompareTo("CentralAsiaMine") == 0)
        {
            return Gate.CENTRAL_ASIA_MINE;
        }
        else if (accessCity.CompareTo("Siberia") == 0)
        {
            return Gate.SIBERIA;
        }
        else if (accessCity.CompareTo("Manju") == 0)
        {
            return Gate.MANJU;
        }
        else if (accessCity.CompareTo("EmperorTomb") == 0)
        {
            return Gate.EMPEROR_TOMB;
        }
        else if (accessCity.CompareTo("Tajmahal") == 0)
        {
            return Gate.TAJ_MAHAL;
        }
        else if (accessCity.CompareTo("EiffelTower") == 0)
        {
            return Gate.EIFFEL_TOWER;
        }
        else if (accessCity.CompareTo("OilField") == 0)
        {
            return Gate.OIL_FIELD;
        }
        else if (accessCity.CompareTo("Pyramid") == 0)
        {
            return Gate.PYRAMID;
        }
        else if (accessCity.CompareTo("DiamondMine") == 0)
        {
            return Gate.DIAMOND_MINE;
        }
        else if (accessCity.CompareTo("GoldMine") == 0)
        {
            return Gate.GOLD_MINE;
        }
        else if (accessCity.CompareTo("SteelMine") == 0)
        {
            return Gate.STEEL_MINE;
        }
        else if (accessCity.CompareTo("NuclearPlant") == 0)
        {
            return Gate.NUCLEAR_PLANT;
        }
        else if (accessCity.CompareTo("SmartCompany") == 0)
        {
            return Gate.SMART_COMPANY;
        }
        else if (accessCity.CompareTo("CarFactory") == 0)
        {
            return Gate.CAR_FACTORY;
        }else if(accessCity.CompareTo("NASA") == 0)
        {
            return Gate.NASA;
        }else if(accessCity.CompareTo("MapiaBuilding") == 0)
        {
            return Gate.MAPIA_BUILDING;
        }else if(accessCity.CompareTo("EastJungle") == 0)
        {
            return Gate.EAST_JUNGLE;
        }else if(accessCity.CompareTo("YacujaBuilding") == 0)
        {
            return Gate.YACUJA_BUILDING;
        }else if(accessCity.CompareTo("TaxiCompanyOwner") == 0)
        {
            return Gate.CAR_FACTORY_OWNER;
        }else if(accessCity.CompareTo("LakeTaupo") == 0)
        {
            return Gate.LAKE_PAUPO;
        }else if(accessCity.CompareTo("VolcanoMt") == 0)
        {
            return Gate.VOLCANO_MT;
        }else if(accessCity.CompareTo("Mongolia") == 0)
        {
            return Gate.MONGOLIA;
        }else if(accessCity.CompareTo("Chernobyl") == 0)
        {
            return Gate.CHERNOBYL;
        }else if(accessCity.CompareTo("EastSea") == 0)
        {
            return Gate.EAST_SEA;
        }else if(accessCity.CompareTo("Amazon") == 0)
        {
            return Gate.AMAZON;
        }else if (accessCity.CompareTo("Incan") == 0)
        {
            return Gate.INCAN;
        }
        else if (accessCity.CompareTo("Maya") == 0)
        {
            return Gate.MAYA;
        }
        else if (accessCity.CompareTo("Uluru") == 0)
        {
            return Gate.ULURU;
        }
        else if (accessCity.CompareTo("BananaFarm") == 0)
        {
            return Gate.BANANA_FARM;
        }
        else if (accessCity.CompareTo("NiagaraMine") == 0)
        {
            return Gate.NIAGARA_MINE;
        }
        else if (accessCity.CompareTo("MarsSectorAMine") == 0)
        {
            return Gate.MARS_SECTOR_A_MINE;
        }
        else if (accessCity.CompareTo("MarsSectorDMine") == 0)
        {
            return Gate.MARS_SECTOR_D_MINE;
        }
        else if (accessCity.CompareTo("AntarcticaCave") == 0)
        {
            return Gate.ANTARCTICA_CAVE;
        }
        else if (accessCity.CompareTo("EasterTomb") == 0)
        {
            return Gate.EASTER_TOMB;
        }
        else if (accessCity.CompareTo("Winery") == 0)
        {
            return Gate.WINERY;
        }
        else if (accessCity.CompareTo("MinerHell") == 0)
        {
            return Gate.MINER_HELL;
        }
        else if (accessCity.CompareTo("NiagaraFalls") == 0)
        {
            return Gate.NIAGARA_FALL;
        }
        else if (accessCity.CompareTo("Madagascar") == 0)
        {
            return Gate.MADAGASCAR;
        }
        else if (accessCity.CompareTo("Antarctica") == 0)
        {
            return Gate.ANTARCTICA;
        }
        else if (accessCity.CompareTo("Chile") == 0)
        {
            return Gate.CHILE;
        }
        else if (accessCity.CompareTo("LiarPolitician") == 0)
        {
            return Gate.LIAR_POLITICIAN;
        }
        else if(accessCity.CompareTo("AlienShip") == 0)
        {
            return Gate.ALIEN_SHIP;
        }
        else if (accessCity.CompareTo("AlienBase") == 0)
        {
            return Gate.ALIEN_BASE;
        }
        


        // Every unmatched string returns Gate.ANY, including an empty one and names that
        // GetSceneNameFromGate produces but this method lacks, such as Everest or MiddleEast.
        return Gate.ANY;
    }

    /// <summary>
    /// Copies city, price and craft price from the first tool row whose Name equals the item's
    /// name, converting City through GetAccessCity. With no matching row the item keeps its
    /// inspector values.
    /// </summary>
    private void ApplyToolData(int index)
    {
        for (int i = 0; i < sheetTool.sheets[0].list.Count; ++i)
        {
            if (sheetTool.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetTool.sheets[0].list[i].City);
                items[index].price = sheetTool.sheets[0].list[i].Price;
                items[index].craftPrice = sheetTool.sheets[0].list[i].CraftPrice;
                return;
            }
        }
    }

    /// <summary>
    /// Same as ApplyToolData, but reads the armor sheet.
    /// </summary>
    private void ApplyArmorData(int index)
    {
        for (int i = 0; i < sheetArmor.sheets[0].list.Count; ++i)
        {
            if (sheetArmor.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetArmor.sheets[0].list[i].City);
                items[index].price = sheetArmor.sheets[0].list[i].Price;
                items[index].craftPrice = sheetArmor.sheets[0].list[i].CraftPrice;
                return;
            }
        }
    }

    /// <summary>
    /// Same as ApplyToolData, but reads the helmet sheet.
    /// </summary>
    private void ApplyHelmetData(int index)
    {
        for (int i = 0; i < sheetHelmet.sheets[0].list.Count; ++i)
        {
            if (sheetHelmet.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetHelmet.sheets[0].list[i].City);
                items[index].price = sheetHelmet.sheets[0].list[i].Price;
                items[index].craftPrice = sheetHelmet.sheets[0].list[i].CraftPrice;
                return;
            }
        }
    }

    /// <summary>
    /// Gem rows supply only an access city, read from the Location column; price and craft price
    /// stay as set in the inspector.
    /// </summary>
    private void ApplyGemData(int index)
    {
        for (int i = 0; i < sheetGem.sheets[0].list.Count; ++i)
        {
            if (sheetGem.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetGem.sheets[0].list[i].Location);
                return;
            }
        }
    }

    /// <summary>
    /// Same as ApplyToolData, but reads the weapon sheet.
    /// </summary>
    private void ApplyWeaponData(int index)
    {
        for (int i = 0; i < sheetWeapon.sheets[0].list.Count; ++i)
        {
            if (sheetWeapon.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetWeapon.sheets[0].list[i].City);
                items[index].price = sheetWeapon.sheets[0].list[i].Price;
                items[index].craftPrice = sheetWeapon.sheets[0].list[i].CraftPrice;
                return;
            }
        }
    }

    /// <summary>
    /// Bullet rows set city and craft price only; the item's price is left unchanged.
    /// </summary>
    private void ApplyBulletData(int index)
    {
        for (int i = 0; i < sheetBullet.sheets[0].list.Count; ++i)
        {
            if (sheetBullet.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetBullet.sheets[0].list[i].City);
                items[index].craftPrice = sheetBullet.sheets[0].list[i].CraftPrice;
                return;
            }
        }
    }

    /// <summary>
    /// Minerals take their city from the CraftCity column and also set meltingPrice, which no other
    /// category receives.
    /// </summary>
    private void ApplyMineralData(int index)
    {
        for (int i = 0; i < sheetMineral.sheets[0].list.Count; ++i)
        {
            if (sheetMineral.sheets[0].list[i].Name.CompareTo(
                items[index].name) == 0)
            {
                items[index].accessCity = GetAccessCity(sheetMineral.sheets[0].list[i].CraftCity);
                items[index].price = sheetMineral.sheets[0].list[i].Price;
                items[index].craftPrice = sheetMineral.sheets[0].list[i].CraftPrice;
                items[index].meltingPrice = sheetMineral.sheets[0].list[i].MeltingPrice;
                return;
            }
        }
    }

    private InMineral GetRequiredItem(string requiredPack)
    {
        string[] tokens = requiredPack.Split(' ');
        if (tokens.Length > 1)
        {
            return new InMineral
            {
                mineralName = tokens[0],
                amount = int.Parse(tokens[1])
            };
        }
        return null;
    }

    /// <summary>
    /// Returns the index into enemyPrefabs, or -1 for an unknown name, so a caller has to check the
    /// result before using it as an array index.
    /// </summary>
    public int GetEnemyPrefabIdx(string enemyName)
    {
        if (enemyPrefabDictionary.ContainsKey(enemyName))
        {
            return enemyPrefabDictionary[enemyName];
        }
        return -1;
    }

    /// <summary>
    /// Linear search over enemyBulletPrefabs by GameObject name; returns null when none matches.
    /// </summary>
    public EnemyBullet GetEnemyBulletPrefab(string bulletName)
    {
        int len = enemyBulletPrefabs.Length;
        for (int i = 0; i < len; ++i)
        {
            if (enemyBulletPrefabs[i].name.CompareTo(bulletName) == 0)
            {
                return enemyBulletPrefabs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the Korean text when configData.language equals Korean and the English text
    /// otherwise, so any other stored language reads as English. A missing key returns an empty
    /// string, not the key.
    /// </summary>
    public string GetTranslation(string key)
    {
        if (translationDictionary.ContainsKey(key))
        {
            if(configData.language.CompareTo("Korean") == 0)
            {
                return translator.sheets[0].list[translationDictionary[key]].Korean;
            }else
            {
                return translator.sheets[0].list[translationDictionary[key]].English;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Gives the scene name string for a gate, the same string used in sheet lookups and in unlock
    /// keys. UNDEFINED, MY_HOME and any gate without a case, such as ANY or a station gate, all
    /// give MyHome.
    /// </summary>
    public string GetSceneNameFromGate(Gate scene)
    {
        switch(scene)
        {
            // UNDEFINED gives the same MyHome as the fallback at the end.
            case Gate.UNDEFINED: return "MyHome";
            case Gate.TUTORIAL: return "Tutorial";
            case Gate.MY_HOME: return "MyHome";
            case Gate.CENTRAL_ASIA: return "CentralAsia";
            case Gate.KOREA: return "Korea";
            case Gate.JAPAN: return "Japan";
            case Gate.AUSTRALIA: return "Australia";
            case Gate.NEW_ZEALAND: return "NewZealand";
            case Gate.CHINA: return "China";
            case Gate.RUSSIA: return "Russia";
            case Gate.INDIA: return "India";
            case Gate.SAUDIARBIA: return "Saudiarbia";
            case Gate.EGYPT: return "Egypt";
            case Gate.SOUTH_AFRICA: return "SouthAfrica";
            case Gate.FRANCE: return "France";
            case Gate.GERMANY: return "Germany";
            case Gate.THAILAND: return "Thailand";
            case Gate.INDONESIA: return "Indonesia";
            case Gate.MEXICO: return "Mexico";
            case Gate.PHILIPPINES: return "Philippines";
            case Gate.COLOMBIA: return "Colombia";
            case Gate.ARGENTINA: return "Argentina";
            case Gate.MARS_SECTOR_A: return "MarsSectorA";
            case Gate.MARS_SECTOR_B: return "MarsSectorB";
            case Gate.MARS_SECTOR_C: return "MarsSectorC";
            case Gate.MARS_SECTOR_D: return "MarsSectorD";
            case Gate.MARS_SECTOR_E: return "MarsSectorE";
            case Gate.MARS_SECTOR_F: return "MarsSectorF";
            case Gate.MARS_SECTOR_G: return "MarsSectorG";
            case Gate.MARS_SECTOR_H: return "MarsSectorH";
            case Gate.MARS_SECTOR_I: return "MarsSectorI";
            case Gate.MARS: return "Mars";
            case Gate.KINGDOM: return "Kingdom";
            case Gate.PERU: return "Peru";
            case Gate.ENGLAND: return "England";
            case Gate.VIKING: return "Viking";
            case Gate.BRAZIL: return "Brazil";
            case Gate.USA: return "USA";
            case Gate.CANADA: return "Canada";
            case Gate.ALIEN_BASE: return "AlienBase";
            case Gate.EVEREST: return "Everest";
            case Gate.MIDDLE_EAST: return "MiddleEast";
            case Gate.BLACK_LAND: return "BlackLand";
            case Gate.AMAZON: return "Amazon";
            case Gate.WILD_AFRICA: return "WildAfrica";
            case Gate.CHERNOBYL: return "Chernobyl";
            case Gate.ALASKA: return "Alaska";
            case Gate.ABANDOM_MINE_FIELD: return "AbandomMineField";
            case Gate.EAST_JUNGLE: return "EastJungle";
            case Gate.YACUJA_BUILDING: return "YacujaBuilding";
            case Gate.CAR_FACTORY_OWNER: return "TaxiCompanyOwner";
            case Gate.LAKE_PAUPO: return "LakeTaupo";
            case Gate.VOLCANO_MT: return "VolcanoMt";
            case Gate.INCAN: return "Incan";
            case Gate.MAYA: return "Maya";
            case Gate.ULURU: return "Uluru";
            case Gate.BANANA_FARM: return "BananaFarm";
            case Gate.NIAGARA_MINE: return "NiagaraMine";
            case Gate.MARS_SECTOR_A_MINE: return "MarsSectorAMine";
            case Gate.MARS_SECTOR_D_MINE: return "MarsSectorDMine";
            case Gate.ANTARCTICA_CAVE: return "AntarcticaCave";
            case Gate.EASTER_TOMB: return "EasterTomb";
            case Gate.WINERY: return "Winery";
            case Gate.MINER_HELL: return "MinerHell";
            case Gate.NORTH_POLE: return "NorthPole";
            case Gate.COFFEE_FARM: return "CoffeeFarm";
            case Gate.PAMPAS: return "Pampas";
            case Gate.UYUNI_DESERT: return "UyuniDesert";
            case Gate.BALTIC_SEA: return "BalticSea";
            case Gate.EASTER_ISLAND: return "EasterIsland";
            case Gate.LIAR_POLITICIAN: return "LiarPolitician";
            case Gate.ALIEN_SHIP: return "AlienShip";
            case Gate.MONGOLIA: return "Mongolia";
            case Gate.SAHARA: return "Sahara";
            case Gate.AFRICA_GRASS: return "AfricaGrass";
            case Gate.ALPS: return "Alps";
            case Gate.SUEZ_CANAL: return "SuezCanal";
            case Gate.EAST_SEA: return "EastSea";
            case Gate.INDIAN_OCEAN: return "IndianOcean";
            case Gate.PACIFIC_OCEAN: return "PacificOcean";
            case Gate.ATLANTIC_OCEAN: return "AtlanticOcean";
            case Gate.BERMUDA: return "Bermuda";
            case Gate.NIAGARA_FALL: return "NiagaraFalls";
            case Gate.MADAGASCAR: return "Madagascar";
            case Gate.ANTARCTICA: return "Antarctica";
            case Gate.CHILE: return "Chile";
            case Gate.GREENLAND: return "Greenland";
            //MINE
            case Gate.CENTRAL_ASIA_MINE: return "CentralAsiaMine";
            case Gate.SIBERIA: return "Siberia";
            case Gate.MANJU: return "Manju";
            case Gate.MAPIA_BUILDING: return "MapiaBuilding";
            case Gate.EMPEROR_TOMB: return "EmperorTomb";
            case Gate.TAJ_MAHAL: return "Tajmahal";
            case Gate.EIFFEL_TOWER: return "EiffelTower";
            case Gate.OIL_FIELD: return "OilField";
            case Gate.PYRAMID: return "Pyramid";
            case Gate.DIAMOND_MINE: return "DiamondMine";
            case Gate.GOLD_MINE: return "GoldMine";
            case Gate.STEEL_MINE: return "SteelMine";
            case Gate.NUCLEAR_PLANT: return "NuclearPlant";
            case Gate.SMART_COMPANY: return "SmartCompany";
            case Gate.CAR_FACTORY: return "CarFactory";
            case Gate.NASA: return "NASA";
            
        }

        return "MyHome";
    }

    /// <summary>
    /// Returns the translated class name. An unlisted type gives an empty string, and so does a key
    /// missing from the translator sheet.
    /// </summary>
    public string GetCharacterName(PlayerType characterType)
    {
        string name = string.Empty;
        switch(characterType)
        {
            case PlayerType.SOLIDER:
                name = GetTranslation("Solider");
                break;
            case PlayerType.MINER:
                name = GetTranslation("Miner");
                break;
            case PlayerType.EXPLORER:
                name = GetTranslation("Explorer");
                break;
            case PlayerType.SNIPER:
                name = GetTranslation("Sniper");
                break;
        }
        return name;
    }

    /// <summary>
    /// Returns the required level from the first scene-level row with this name, or -1 when there
    /// is no row. -1 is also the sheet value that IsAcceptScene treats as not opened, so the result
    /// alone cannot tell the two apart.
    /// </summary>
    public int GetSceneEnteringLevel(string sceneName)
    {
        int len = sheetSceneLevel.sheets[0].list.Count;
        for(int i=0; i<len; ++i)
        {
            if(sheetSceneLevel.sheets[0].list[i].Name.CompareTo(sceneName) == 0)
            {
                return sheetSceneLevel.sheets[0].list[i].Level;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the Price column of the matching scene-level row, or -1 when no row matches; the -1f
    /// literal is widened to double.
    /// </summary>
    public double GetStationPrice(string station)
    {
        int len = sheetSceneLevel.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetSceneLevel.sheets[0].list[i].Name.CompareTo(station) == 0)
            {
                return sheetSceneLevel.sheets[0].list[i].Price;
            }
        }
        return -1f;
    }

    /// <summary>
    /// Decides whether the player may enter a gate's scene, showing the reason through TextManager
    /// when refusing. On the first matching row it checks, in order: a level above the player's,
    /// then a level of -1, then Planet 1 while MissionToMarsGateOpen is 0 or missing. A scene with
    /// no row is always allowed.
    /// </summary>
    public bool IsAcceptScene(Gate sceneName)
    {
        string enterSceneName = GetSceneNameFromGate(sceneName);
        int len = sheetSceneLevel.sheets[0].list.Count;
        for(int i=0; i< len; ++i)
        {
            if(sheetSceneLevel.sheets[0].list[i].Name.CompareTo(enterSceneName) == 0)
            {
                if(sheetSceneLevel.sheets[0].list[i].Level > playerData.level)
                {
                    TextManager.Instance.Locked(sheetSceneLevel.sheets[0].list[i].Level);
                    return false;
                }
                else if(sheetSceneLevel.sheets[0].list[i].Level == -1)
                {
                    TextManager.Instance.DisplayMessage(GetTranslation("NpcNotOpened"));
                    return false;
                }else if(sheetSceneLevel.sheets[0].list[i].Planet == 1 && PlayerPrefs.GetInt("MissionToMarsGateOpen") == 0)
                {
                    // The Mars flag is read straight from PlayerPrefs rather than playerData, so
                    // only a stored 1 or other nonzero value lets the player pass.
                    TextManager.Instance.DisplayMessage(GetTranslation("NpcMarsProjectLocked"));
                    return false;
                }
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Same lookup and the same -1 result as GetSceneEnteringLevel.
    /// </summary>
    public int GetSceneAccessLevel(string sceneName)
    {
        int len = sheetSceneLevel.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetSceneLevel.sheets[0].list[i].Name.CompareTo(sceneName) == 0)
            {
                return sheetSceneLevel.sheets[0].list[i].Level;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the Planet column for the player's current startSceneName, or 0 when that scene has
    /// no row. 1 is the value that IsAcceptScene gates behind the Mars flag.
    /// </summary>
    public int GetScenePlanetId()
    {
        string sceneName = GetSceneNameFromGate(playerData.startSceneName);
        int len = sheetSceneLevel.sheets[0].list.Count;
        for (int i = 0; i < len; ++i)
        {
            if (sheetSceneLevel.sheets[0].list[i].Name.CompareTo(sceneName) == 0)
            {
                return sheetSceneLevel.sheets[0].list[i].Planet;
            }
        }
        return 0;
    }

    /// <summary>
    /// Puts the five stats back to their starting values for the current type and refunds every
    /// point spent on stats and max hp into RemainPoints. It writes through PlayerPrefs and then
    /// reads the values back into playerData.
    /// </summary>
    public void ResetPlayerStat()
    {
        switch (playerData.characterType)
        {
            case PlayerType.SOLIDER:
                PlayerPrefs.SetInt("Strength", 8);
                PlayerPrefs.SetInt("Defence", 3);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 5);
                PlayerPrefs.SetInt("Luck", 1);
                break;
            case PlayerType.MINER:
                PlayerPrefs.SetInt("Strength", 4);
                PlayerPrefs.SetInt("Defence", 3);
                PlayerPrefs.SetInt("Mining", 8);
                PlayerPrefs.SetInt("Avoid", 1);
                PlayerPrefs.SetInt("Luck", 4);
                break;
            case PlayerType.EXPLORER:
                PlayerPrefs.SetInt("Strength", 4);
                PlayerPrefs.SetInt("Defence", 8);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 4);
                PlayerPrefs.SetInt("Luck", 1);
                break;
            case PlayerType.SNIPER:
                PlayerPrefs.SetInt("Strength", 5);
                PlayerPrefs.SetInt("Defence", 5);
                PlayerPrefs.SetInt("Mining", 3);
                PlayerPrefs.SetInt("Avoid", 6);
                PlayerPrefs.SetInt("Luck", 1);
                break;
        }

        // Every starting set sums to 20, so the current stat total minus 20 is the number of
        // points spent. Each 10 max hp above 100 counts as one point, rounded toward zero. Stats
        // 12+5+3+5+1 = 26, maxHp 135 and 2 unspent give -20 + 26 + 3 + 2 = 11.
        int remainPoints = -20;
        remainPoints += playerData.strength;
        remainPoints += playerData.defence;
        remainPoints += playerData.mining;
        remainPoints += playerData.avoid;
        remainPoints += playerData.luck;
        remainPoints += (playerData.maxHp - 100) / 10;
        remainPoints += playerData.remainPoints;

        // Clamped at 0, which happens when the stats sum to less than 20 or maxHp is 90 or less,
        // since those make their terms negative.
        if (remainPoints < 0)
            remainPoints = 0;

        PlayerPrefs.SetInt("RemainPoints", remainPoints);
	    // MaxHp returns to 100 because its extra points were refunded above; Save then flushes all
	    // these writes to disk.
	    PlayerPrefs.SetInt("MaxHp", 100);
        PlayerPrefs.Save();

        playerData.remainPoints = PlayerPrefs.GetInt("RemainPoints");
        playerData.strength = PlayerPrefs.GetInt("Strength");
        playerData.defence = PlayerPrefs.GetInt("Defence");
        playerData.mining = PlayerPrefs.GetInt("Mining");
        playerData.avoid = PlayerPrefs.GetInt("Avoid");
        playerData.luck = PlayerPrefs.GetInt("Luck");
        // Hp is read from PlayerPrefs, so it is the last saved value rather than the in-memory
        // one. It is lowered to tMaxHp only when above it; unlike LoadPlayerData, an hp of 0 or
        // below is kept.
        playerData.hp = PlayerPrefs.GetInt("Hp");
        playerData.maxHp = PlayerPrefs.GetInt("MaxHp");
        if (playerData.hp > playerData.tMaxHp)
        {
            playerData.hp = playerData.tMaxHp;
        }

    }

    /// <summary>
    /// Changes only the character type, in memory and in PlayerPrefs, flushed with Save. Stats and
    /// the hpPercent or defencePercent bonus stay as they are until ResetPlayerStat or the next
    /// LoadPlayerData.
    /// </summary>
    public void ResetPlayerCharacter(PlayerType changeType)
    {
        playerData.characterType = changeType;
        PlayerPrefs.SetInt("CharacterType", (int)changeType);
        PlayerPrefs.Save();
    }

}
