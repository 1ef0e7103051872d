/*
 * Copies the player's progress between Unity PlayerPrefs and a serializable snapshot meant for
 * cloud saving. MakeData reads a set of fixed keys. It then walks each DataManager catalogue
 * (items, factories, quests, scene levels, buildings, enemies, pets, donations) and adds a list
 * entry only where the stored value is set, so the snapshot holds just the rows with progress.
 * ApplyData goes the other way from a JSON string: it writes the fixed keys, and for most
 * catalogues it first resets every known key and then writes the saved entries, so rows missing
 * from the save end up reset. Later sections are applied only when the JSON contains them.
 * PlayerPrefs.Save runs once, at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ApplyData looks up JSON keys spelled exactly like these fields (for example "CharacterType",
/// "ListItems") and list entries by "name", "amount", "level" and so on, so field names and the
/// save format must stay matched.
/// </summary>
[System.Serializable]
public class CloudData
{
	public int CharacterType;
	public int Level;
	/// <summary>
	/// Money is kept in PlayerPrefs as text and only becomes a double here; ApplyData writes the
	/// JSON text back unchanged.
	/// </summary>
	public double Money;
	public int Hp;
	public int MaxHp;
	public int CurrentExp;
	public int MaxExp;
	public int RemainPoints;
	public int PlayerPotion;

	public int Strength;
	public int Defence;
	public int Mining;
	public int Avoid;
	public int Luck;

	public String EquipWeapon;
	public String EquipTool;
	public String EquipArmor;
	public String EquipHelmet;
	public String EquipGem;
	public String EquipSword;
	public String EquipGun;

	public int StartSceneName;
	public int StartScenePosition;

	public int MineType;
	public int CurrentFloor;

	public int MinerDroneOwn;
	public int MinerDroneLevel;

	/// <summary>
	/// These string fields hold stored text as is, defaulting to "0" or empty when the key was
	/// never set; ApplyData copies them back without parsing.
	/// </summary>
	public string DepositCoin;
	public string EverydayStatLastRewardTime;
	public string PlayStoreUpdateChecker;
	public int SpaceShipBroken;
	public int SpaceShip;

	public int MissionToMarsGateOpen;

	public string ResetPlayerCharacter;
	public string ResetPlayerStat;
	public string MineralMarketNextTime;

	public String GameRemember;
	public String GameMath;

	/// <summary>
	/// From here on, each field ApplyData restores, and the station, monster, pet and donation
	/// lists, is applied only when present in the JSON, so older saves without them still load.
	/// </summary>
	public int MinerHellStage;
	public int TaxiCompleted;

	public string PetExpRewardTime;

	public int CouponFreeMinerDrone;
	public int CouponElectionDay;
	public int CouponNoInternetConnectionMode;

	public string DonationCenter;
	public int DonationMigration;

	public int DragonOwn;
	public int DragonLevel;

	/// <summary>
	/// Every list is cleared and rebuilt by MakeData; the name in an entry is the full PlayerPrefs
	/// key, which lets ApplyData write it back directly.
	/// </summary>
	public List<CloudItem> ListItems = new List<CloudItem>();
	public List<CloudFactory> ListFactories = new List<CloudFactory>();
	public List<CloudQuest> ListQuests = new List<CloudQuest>();
	public List<CloudMine> ListMines = new List<CloudMine>();
	public List<CloudBuilding> ListBuildings = new List<CloudBuilding>();
	public List<CloudStation> ListStations = new List<CloudStation>();
	public List<CloudMonster> ListMonsters = new List<CloudMonster>();
	public List<CloudPet> ListPets = new List<CloudPet>();
	public List<CloudDonateReward> ListDonateReward = new List<CloudDonateReward>();

	/// <summary>
	/// Needs DataManager.Instance with its catalogues loaded, since every list is built by walking
	/// them. Because each list is cleared first, calling this twice gives the same snapshot with no
	/// duplicates. Keys never set read as the given default, or 0 and empty string.
	/// </summary>
	public void MakeData()
	{
		CharacterType = PlayerPrefs.GetInt("CharacterType");
		Level = PlayerPrefs.GetInt("Level");
		// A stored Money string that is not a valid number makes double.Parse throw a
		// FormatException and stops the snapshot here.
		String money = PlayerPrefs.GetString("Money", "0");
		Money = double.Parse(money);
		Hp = PlayerPrefs.GetInt("Hp");
		MaxHp = PlayerPrefs.GetInt("MaxHp");
		CurrentExp = PlayerPrefs.GetInt("CurrentExp");
		MaxExp = PlayerPrefs.GetInt("MaxExp");
		RemainPoints = PlayerPrefs.GetInt("RemainPoints");
		PlayerPotion = PlayerPrefs.GetInt("PlayerPotion", 0);

		Strength = PlayerPrefs.GetInt("Strength");
		Defence = PlayerPrefs.GetInt("Defence");
		Mining = PlayerPrefs.GetInt("Mining");
		Avoid = PlayerPrefs.GetInt("Avoid");
		Luck = PlayerPrefs.GetInt("Luck");

		EquipWeapon = PlayerPrefs.GetString("EquipWeapon");
		EquipTool = PlayerPrefs.GetString("EquipTool");
		EquipArmor = PlayerPrefs.GetString("EquipArmor");
		EquipHelmet = PlayerPrefs.GetString("EquipHelmet");
		EquipGem = PlayerPrefs.GetString("EquipGem");
		EquipSword = PlayerPrefs.GetString("EquipSword");
		EquipGun = PlayerPrefs.GetString("EquipGun");

		StartSceneName = PlayerPrefs.GetInt("StartSceneName", 2);
		StartScenePosition = PlayerPrefs.GetInt("StartScenePosition", 3);

		MineType = PlayerPrefs.GetInt("MineType", 0);
		CurrentFloor = PlayerPrefs.GetInt("CurrentFloor", 0);

		MinerDroneOwn = PlayerPrefs.GetInt("MinerDroneOwn", 0);
		// Drone and dragon levels fall back to 1 rather than 0 when never stored, matching the
		// DragonLevel fallback in ApplyData.
		MinerDroneLevel = PlayerPrefs.GetInt("MinerDroneLevel", 1);

		DragonOwn = PlayerPrefs.GetInt("DragonOwn", 0);
		DragonLevel = PlayerPrefs.GetInt("DragonLevel", 1);

		DepositCoin = PlayerPrefs.GetString("DepositCoin", "0");
		EverydayStatLastRewardTime = PlayerPrefs.GetString("EverydayStatLastRewardTime", "0");
		PlayStoreUpdateChecker = PlayerPrefs.GetString("PlayStoreUpdateChecker", string.Empty);
		SpaceShipBroken = PlayerPrefs.GetInt("SpaceShipBroken", 0);
		SpaceShip = PlayerPrefs.GetInt("SpaceShip", 0);

		MissionToMarsGateOpen = PlayerPrefs.GetInt("MissionToMarsGateOpen", 0);

		ResetPlayerCharacter = PlayerPrefs.GetString("ResetPlayerCharacter", "0");
		ResetPlayerStat = PlayerPrefs.GetString("ResetPlayerStat", "0");
		MineralMarketNextTime = PlayerPrefs.GetString("MineralMarketNextTime", "0");

		GameRemember = PlayerPrefs.GetString("GameRemember", "0");
		GameMath = PlayerPrefs.GetString("GameMath", "0");

		TaxiCompleted = PlayerPrefs.GetInt("TaxiCompleted", 0);

		PetExpRewardTime = PlayerPrefs.GetString("PetExpRewardTime", string.Empty);

		DonationCenter = PlayerPrefs.GetString("DonationCenter", "0");
		DonationMigration = PlayerPrefs.GetInt("DonationMigration", 0);

		CouponFreeMinerDrone = PlayerPrefs.GetInt("CouponFreeMinerDrone", 0);
		CouponElectionDay = PlayerPrefs.GetInt("CouponElectionDay", 0);
		CouponNoInternetConnectionMode = PlayerPrefs.GetInt("CouponNoInternetConnectionMode", 0);

		// Item keys are the item names themselves; an item whose key holds 5 becomes an entry with
		// amount 5, while one holding 0 or less is left out.
		ListItems.Clear();
		for (int i = 0, listitemsMax = DataManager.Instance.items.Length; i < listitemsMax; i++)
		{
			if (PlayerPrefs.GetInt(DataManager.Instance.items[i].name, 0) > 0)
			{
				ListItems.Add(new CloudItem { name = DataManager.Instance.items[i].name,
					amount = PlayerPrefs.GetInt(DataManager.Instance.items[i].name, 0) });
			}
		}

		ListFactories.Clear();
		// A factory counts as present when its "<FactoryName>Ticks" string is non-empty; its Level
		// and Storage keys are read alongside. A factory with ticks but level 0 is still included.
		for (int i = 0, listfactoriesMax = DataManager.Instance.sheetFactory.sheets[0].list.Count; i < listfactoriesMax; i++)
		{
			if (PlayerPrefs.GetString(DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName + "Ticks", string.Empty).Length > 0)
			{
				ListFactories.Add(new CloudFactory {
					name = DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName,
					level = PlayerPrefs.GetInt(DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName + "Level", 0),
					storage = PlayerPrefs.GetInt(DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName + "Storage", 0),
					ticks = PlayerPrefs.GetString(DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName + "Ticks", string.Empty) });
			}
		}

		// A quest is kept only when the int under its Quester key is above 0; that int becomes the
		// entry's status.
		ListQuests.Clear();
		for (int i = 0, listquestsMax = DataManager.Instance.sheetQuest.sheets[0].list.Count; i < listquestsMax; i++)
		{
			if (PlayerPrefs.GetInt(DataManager.Instance.sheetQuest.sheets[0].list[i].Quester, 0) > 0)
			{
				ListQuests.Add(new CloudQuest {
					name = DataManager.Instance.sheetQuest.sheets[0].list[i].Quester,
					status = PlayerPrefs.GetInt(DataManager.Instance.sheetQuest.sheets[0].list[i].Quester, 0) });
			}
		}

		// Only scene rows whose Type equals "MINE" are checked. The key is "unlocked" + Name, and
		// the entry stores that whole key, not the bare scene name.
		ListMines.Clear();
		for (int i = 0, scenesMax = DataManager.Instance.sheetSceneLevel.sheets[0].list.Count; i < scenesMax; i++)
		{
			if (DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Type.CompareTo("MINE") == 0) {
				string mineKey = "unlocked" + DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Name;
				if (PlayerPrefs.GetInt(mineKey, 0) > 0) {
					ListMines.Add(new CloudMine { name = mineKey, unlocked = PlayerPrefs.GetInt(mineKey, 0) });
				}
			}
		}

		// A building is kept when its Building key holds a value above 0, stored as its status.
		ListBuildings.Clear();
		for (int i = 0, listbuildingsMax = DataManager.Instance.sheetBuilding.sheets[0].list.Count; i < listbuildingsMax; i++)
		{
			if (PlayerPrefs.GetInt(DataManager.Instance.sheetBuilding.sheets[0].list[i].Building, 0) > 0) {
				ListBuildings.Add(new CloudBuilding { name = DataManager.Instance.sheetBuilding.sheets[0].list[i].Building,
					status = PlayerPrefs.GetInt(DataManager.Instance.sheetBuilding.sheets[0].list[i].Building, 0) });
			}
		}

		MinerHellStage = PlayerPrefs.GetInt("MinerHellStage", 0);

		// The same scene sheet yields stations from rows typed "COUNTRY". These use the suffix
		// form Name + "Unlocked", a different key from the mine prefix form.
		ListStations.Clear();
		for (int i = 0, listStationMax = DataManager.Instance.sheetSceneLevel.sheets[0].list.Count; i < listStationMax; i++)
		{
			if (DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Type.CompareTo("COUNTRY") == 0) {
				int status = PlayerPrefs.GetInt("" + DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Name + "Unlocked", 0);
				if (status > 0) {
					ListStations.Add(new CloudStation { name = "" + DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Name + "Unlocked", status = status });
				}
			}
		}

		ListMonsters.Clear();
		for (int i = 0, listMonsterMax = DataManager.Instance.sheetEnemy.sheets[0].list.Count; i < listMonsterMax; i++)
		{
			// Enemy keys are the enemy names; the int is stored as a kill count and recorded only
			// when above 0.
			int killed = PlayerPrefs.GetInt(DataManager.Instance.sheetEnemy.sheets[0].list[i].Name, 0);
			if (killed > 0) {
				ListMonsters.Add(new CloudMonster { name = DataManager.Instance.sheetEnemy.sheets[0].list[i].Name, killed = killed });
			}
		}

		ListPets.Clear();
		for (int i = 0, listPetMax = DataManager.Instance.sheetPet.sheets[0].list.Count; i < listPetMax; i++)
		{
			// Pet keys are Name + "Level", and the entry keeps that suffixed key. A pet is
			// recorded only at level 1 or more.
			int level = PlayerPrefs.GetInt(DataManager.Instance.sheetPet.sheets[0].list[i].Name + "Level", 0);
			if (level > 0) {
				ListPets.Add(new CloudPet { name = DataManager.Instance.sheetPet.sheets[0].list[i].Name + "Level", level = level });
			}
		}

		ListDonateReward.Clear();
		for (int i = 0, listDonateMax = DataManager.Instance.sheetDonate.sheets[0].list.Count; i < listDonateMax; i++)
		{
			// Donation keys are "MyDonate" followed by the row's Donate value as text; only states
			// above 0 are recorded.
			int state = PlayerPrefs.GetInt("MyDonate" + DataManager.Instance.sheetDonate.sheets[0].list[i].Donate.ToString(), 0);
			if (state > 0)
			{
				ListDonateReward.Add(new CloudDonateReward { name = "MyDonate" + DataManager.Instance.sheetDonate.sheets[0].list[i].Donate.ToString(), state = state });
			}
		}
	}

	/// <summary>
	/// Fields parsed with int.Parse are required. A non-integer value throws and stops the method
	/// before PlayerPrefs.Save, leaving the keys set before the failure already changed in memory.
	/// </summary>
	public void ApplyData(string savedData)
	{
		LitJson.JsonData saved = LitJson.JsonMapper.ToObject(savedData);
		PlayerPrefs.SetInt("CharacterType", int.Parse(saved["CharacterType"].ToString()));
		PlayerPrefs.SetInt("Level", int.Parse(saved["Level"].ToString()));
		// Money is stored as its JSON text, to be parsed by double.Parse the next time MakeData
		// runs.
		PlayerPrefs.SetString("Money", saved["Money"].ToString());
		PlayerPrefs.SetInt("Hp", int.Parse(saved["Hp"].ToString()));
		PlayerPrefs.SetInt("MaxHp", int.Parse(saved["MaxHp"].ToString()));
		PlayerPrefs.SetInt("CurrentExp", int.Parse(saved["CurrentExp"].ToString()));
		PlayerPrefs.SetInt("MaxExp", int.Parse(saved["MaxExp"].ToString()));
		PlayerPrefs.SetInt("RemainPoints", int.Parse(saved["RemainPoints"].ToString()));
		PlayerPrefs.SetInt("PlayerPotion", int.Parse(saved["PlayerPotion"].ToString()));

		PlayerPrefs.SetInt("Strength", int.Parse(saved["Strength"].ToString()));
		PlayerPrefs.SetInt("Defence", int.Parse(saved["Defence"].ToString()));
		PlayerPrefs.SetInt("Mining", int.Parse(saved["Mining"].ToString()));
		PlayerPrefs.SetInt("Avoid", int.Parse(saved["Avoid"].ToString()));
		PlayerPrefs.SetInt("Luck", int.Parse(saved["Luck"].ToString()));

		PlayerPrefs.SetString("EquipWeapon", saved["EquipWeapon"].ToString());
		PlayerPrefs.SetString("EquipTool", saved["EquipTool"].ToString());
		PlayerPrefs.SetString("EquipArmor", saved["EquipArmor"].ToString());
		PlayerPrefs.SetString("EquipHelmet", saved["EquipHelmet"].ToString());
		PlayerPrefs.SetString("EquipGem", saved["EquipGem"].ToString());
		PlayerPrefs.SetString("EquipSword", saved["EquipSword"].ToString());
		PlayerPrefs.SetString("EquipGun", saved["EquipGun"].ToString());

		PlayerPrefs.SetInt("StartSceneName", int.Parse(saved["StartSceneName"].ToString()));
		PlayerPrefs.SetInt("StartScenePosition", int.Parse(saved["StartScenePosition"].ToString()));

		PlayerPrefs.SetInt("MineType", int.Parse(saved["MineType"].ToString()));
		PlayerPrefs.SetInt("CurrentFloor", int.Parse(saved["CurrentFloor"].ToString()));

		PlayerPrefs.SetInt("MinerDroneOwn", int.Parse(saved["MinerDroneOwn"].ToString()));
		PlayerPrefs.SetInt("MinerDroneLevel", int.Parse(saved["MinerDroneLevel"].ToString()));

		PlayerPrefs.SetString("DepositCoin", saved["DepositCoin"].ToString());
		PlayerPrefs.SetString("EverydayStatLastRewardTime", saved["EverydayStatLastRewardTime"].ToString());
		PlayerPrefs.SetString("PlayStoreUpdateChecker", saved["PlayStoreUpdateChecker"].ToString());
		PlayerPrefs.SetInt("SpaceShipBroken", int.Parse(saved["SpaceShipBroken"].ToString()));
		PlayerPrefs.SetInt("SpaceShip", int.Parse(saved["SpaceShip"].ToString()));

		PlayerPrefs.SetInt("MissionToMarsGateOpen", int.Parse(saved["MissionToMarsGateOpen"].ToString()));

		PlayerPrefs.SetString("ResetPlayerCharacter", saved["ResetPlayerCharacter"].ToString());
		PlayerPrefs.SetString("ResetPlayerStat", saved["ResetPlayerStat"].ToString());
		PlayerPrefs.SetString("MineralMarketNextTime", saved["MineralMarketNextTime"].ToString());
		PlayerPrefs.SetString("GameRemember", saved["GameRemember"].ToString());
		PlayerPrefs.SetString("GameMath", saved["GameMath"].ToString());

		// Every catalogue item is zeroed before the saved list is written. MakeData omits zero
		// counts, so without this reset an item absent from the save would keep its local count.
		// Saved names not in the catalogue are still written as keys.
		for (int i = 0, itemsMax = DataManager.Instance.items.Length; i < itemsMax; i++)
		{
			PlayerPrefs.SetInt(DataManager.Instance.items[i].name, 0);
		}
		for (int i = 0, listitemsMax = saved["ListItems"].Count; i < listitemsMax; i++)
		{
			PlayerPrefs.SetInt(saved["ListItems"][i]["name"].ToString(), int.Parse(saved["ListItems"][i]["amount"].ToString()));
		}

		// Clearing Ticks to an empty string puts the factory back into the state MakeData treats
		// as absent.
		for (int i = 0, listfactoriesMax = DataManager.Instance.sheetFactory.sheets[0].list.Count; i < listfactoriesMax; i++)
		{
			var factoryName = DataManager.Instance.sheetFactory.sheets[0].list[i].FactoryName;
			PlayerPrefs.SetInt(factoryName + "Level", 0);
			PlayerPrefs.SetInt(factoryName + "Storage", 0);
			PlayerPrefs.SetString(factoryName + "Ticks", string.Empty);
		}
		for (int i = 0, listfactoriesMax = saved["ListFactories"].Count; i < listfactoriesMax; i++)
		{
			var factoryName = saved["ListFactories"][i]["name"].ToString();
			PlayerPrefs.SetInt(factoryName + "Level", int.Parse(saved["ListFactories"][i]["level"].ToString()));
			PlayerPrefs.SetInt(factoryName + "Storage", int.Parse(saved["ListFactories"][i]["storage"].ToString()));
			PlayerPrefs.SetString(factoryName + "Ticks", saved["ListFactories"][i]["ticks"].ToString());
		}

		// Quests follow the same pattern: zero every known Quester key, then write the saved
		// statuses.
		for (int i = 0, listquestsMax = DataManager.Instance.sheetQuest.sheets[0].list.Count; i < listquestsMax; i++)
		{
			PlayerPrefs.SetInt(DataManager.Instance.sheetQuest.sheets[0].list[i].Quester, 0);
		}
		for (int i = 0, listquestsMax = saved["ListQuests"].Count; i < listquestsMax; i++)
		{
			PlayerPrefs.SetInt(saved["ListQuests"][i]["name"].ToString(), int.Parse(saved["ListQuests"][i]["status"].ToString()));
		}

		// The reset uses the same "unlocked" + Name key that MakeData builds, and the saved names
		// already carry that prefix, so they are written unchanged.
		for (int i = 0, scenesMax = DataManager.Instance.sheetSceneLevel.sheets[0].list.Count; i < scenesMax; i++)
		{
			if (DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Type.CompareTo("MINE") == 0)
			{
				string mineKey = "unlocked" + DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Name;
				PlayerPrefs.SetInt(mineKey, 0);
			}
		}
		for (int i = 0, listminesMax = saved["ListMines"].Count; i < listminesMax; i++)
		{
			PlayerPrefs.SetInt(saved["ListMines"][i]["name"].ToString(), int.Parse(saved["ListMines"][i]["unlocked"].ToString()));
		}

		// Buildings are zeroed the same way before the saved statuses are written.
		for (int i = 0, listbuildingsMax = DataManager.Instance.sheetBuilding.sheets[0].list.Count; i < listbuildingsMax; i++)
		{
			PlayerPrefs.SetInt(DataManager.Instance.sheetBuilding.sheets[0].list[i].Building, 0);
		}
		for (int i = 0, listbuildingsMax = saved["ListBuildings"].Count; i < listbuildingsMax; i++)
		{
			PlayerPrefs.SetInt(saved["ListBuildings"][i]["name"].ToString(), int.Parse(saved["ListBuildings"][i]["status"].ToString()));
		}

		// JsonData implements IDictionary, so Contains can test whether a key exists. Every
		// section below is skipped when absent, which leaves the local values as they were.
		IDictionary savedFields = (IDictionary)saved;
		if (savedFields.Contains("MinerHellStage"))
		{
			int value = 0;
			// TryParse keeps a malformed value from aborting the restore; it yields 0 instead of
			// throwing, unlike the required fields above.
			if (!int.TryParse(saved["MinerHellStage"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("MinerHellStage", value);
		}

		// Station keys are reset only when the save carries a station list, so saves without one
		// keep the local unlocks.
		if (savedFields.Contains("ListStations"))
		{
			for (int i = 0, scenesMax = DataManager.Instance.sheetSceneLevel.sheets[0].list.Count; i < scenesMax; i++)
			{
				if (DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Type.CompareTo("COUNTRY") == 0)
				{
					PlayerPrefs.SetInt(DataManager.Instance.sheetSceneLevel.sheets[0].list[i].Name + "Unlocked", 0);
				}
			}
			for (int i = 0, liststationsMax = saved["ListStations"].Count; i < liststationsMax; i++)
			{
				int value = 0;
				if (!int.TryParse(saved["ListStations"][i]["status"].ToString(), out value))
				{
					value = 0;
				}

				PlayerPrefs.SetInt(saved["ListStations"][i]["name"].ToString(), value);
			}
		}

		if (savedFields.Contains("TaxiCompleted"))
		{
			int value = 0;
			if (!int.TryParse(saved["TaxiCompleted"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("TaxiCompleted", value);
		}

		// Kill counts for every catalogue enemy are zeroed first, then the saved counts are
		// written; a count that does not parse becomes 0.
		if (savedFields.Contains("ListMonsters"))
		{
			for (int i = 0, listMonstersMax = DataManager.Instance.sheetEnemy.sheets[0].list.Count; i < listMonstersMax; i++)
			{
				PlayerPrefs.SetInt(DataManager.Instance.sheetEnemy.sheets[0].list[i].Name, 0);
			}
			for (int i = 0, listMonstersMax = saved["ListMonsters"].Count; i < listMonstersMax; i++)
			{
				// check string and int convert
				string monstername = saved["ListMonsters"][i]["name"].ToString();
				int value = 0;
				if (!int.TryParse(saved["ListMonsters"][i]["killed"].ToString(), out value))
				{
					value = 0;
				}

				PlayerPrefs.SetInt(monstername, value);
			}
		}

		// Pet levels are reset to 1, not 0, so any pet the save does not list ends at level 1. For
		// example, a save listing one pet at level 3 leaves that pet at 3 and every other pet at
		// 1. A level that does not parse becomes 0.
		if (savedFields.Contains("ListPets"))
		{
			for (int i = 0, listPetsMax = DataManager.Instance.sheetPet.sheets[0].list.Count; i < listPetsMax; i++)
			{
				PlayerPrefs.SetInt(DataManager.Instance.sheetPet.sheets[0].list[i].Name + "Level", 1);
			}
			for (int i = 0, listPetsMax = saved["ListPets"].Count; i < listPetsMax; i++)
			{
				// check string and int convert
				string petname = saved["ListPets"][i]["name"].ToString();
				int value = 0;
				if (!int.TryParse(saved["ListPets"][i]["level"].ToString(), out value))
				{
					value = 0;
				}

				PlayerPrefs.SetInt(petname, value);
			}
		}

		// The pet reward time string is copied unchanged.
		if (savedFields.Contains("PetExpRewardTime"))
		{
			PlayerPrefs.SetString("PetExpRewardTime", saved["PetExpRewardTime"].ToString());
		}

		// The three coupon flags each default to 0 when their text does not parse.
		if (savedFields.Contains("CouponFreeMinerDrone"))
		{
			// check string and int convert
			int value = 0;
			if (!int.TryParse(saved["CouponFreeMinerDrone"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("CouponFreeMinerDrone", value);
		}

		if (savedFields.Contains("CouponElectionDay"))
		{
			// check string and int convert
			int value = 0;
			if (!int.TryParse(saved["CouponElectionDay"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("CouponElectionDay", value);
		}

		if (savedFields.Contains("CouponNoInternetConnectionMode"))
		{
			// check string and int convert
			int value = 0;
			if (!int.TryParse(saved["CouponNoInternetConnectionMode"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("CouponNoInternetConnectionMode", value);
		}

		// DonationCenter is checked as a long but stored as text, matching how MakeData reads it
		// back with GetString; a value that does not parse is stored as "0".
		if (savedFields.Contains("DonationCenter"))
		{
			long value = 0;
			if (!long.TryParse(saved["DonationCenter"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetString("DonationCenter", value.ToString());
		}

		// Unlike the other lists, donation keys are not reset first, so a reward missing from the
		// save keeps its local state.
		if (savedFields.Contains("ListDonateReward"))
		{
			for (int i = 0, listMax = saved["ListDonateReward"].Count; i < listMax; i++)
			{
				// check string and int convert
				string keyname = saved["ListDonateReward"][i]["name"].ToString();
				int value = 0;
				if (!int.TryParse(saved["ListDonateReward"][i]["state"].ToString(), out value))
				{
					value = 0;
				}

				PlayerPrefs.SetInt(keyname, value);
			}
		}

		if (savedFields.Contains("DonationMigration"))
		{
			// check string and int convert
			int value = 0;
			if (!int.TryParse(saved["DonationMigration"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("DonationMigration", value);
		}

		if (savedFields.Contains("DragonOwn"))
		{
			// check string and int convert
			int value = 0;
			if (!int.TryParse(saved["DragonOwn"].ToString(), out value))
			{
				value = 0;
			}

			PlayerPrefs.SetInt("DragonOwn", value);
		}

		// int.TryParse sets its out value to 0 on failure, so the explicit reset to 1 is what
		// keeps a bad DragonLevel at 1 instead of 0.
		if (savedFields.Contains("DragonLevel"))
		{
			// check string and int convert
			int value = 1;
			if (!int.TryParse(saved["DragonLevel"].ToString(), out value))
			{
				value = 1;
			}

			PlayerPrefs.SetInt("DragonLevel", value);
		}

		// One Save call writes all the preceding changes to disk together.
		PlayerPrefs.Save();
	}	
}


/// <summary>
/// Each of these entry types pairs a full PlayerPrefs key in name with one stored value. Their
/// field names are the JSON keys ApplyData reads back.
/// </summary>
[System.Serializable]
public class CloudItem
{
	public string name;
	public int amount;
}

[System.Serializable]
public class CloudQuest
{
	public string name;
	public int status;
}

[System.Serializable]
public class CloudMine
{
	public string name;
	public int unlocked;
}

[System.Serializable]
public class CloudBuilding
{
	public string name;
	public int status;
}

[System.Serializable]
public class CloudStation
{
	public string name;
	public int status;
}

/// <summary>
/// ticks is the raw "&lt;FactoryName&gt;Ticks" string, and an empty value means the factory is
/// treated as absent.
/// </summary>
[System.Serializable]
public class CloudFactory
{
	public string name;
	public int level;
	public int storage;
	public string ticks;
}

[System.Serializable]
public class CloudMonster
{
	public string name;
	public int killed;
}

/// <summary>
/// name already ends in "Level", so it is the exact PlayerPrefs key and not the pet's sheet name.
/// </summary>
[System.Serializable]
public class CloudPet
{
	public string name;
	public int level;
}

[System.Serializable]
public class CloudDonateReward
{
	public string name;
	public int state;
}
