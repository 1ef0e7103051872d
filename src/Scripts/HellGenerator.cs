/*
 * Runs a staged arena in which the saved PlayerPrefs value "MinerHellStage" picks both the monster
 * to fight and the reward. Awake builds an indexed monster list. OpenHellGatePanel and
 * OnAcceptButtonClick show a preview of the stage and compute its reward. OnSummonButtonClick
 * strips the player's gear and spawns the enemy. Update notices when enemyHolder is empty and, two
 * seconds later, ShowStageClearPanel advances the stage. OnAcceptRewardButtonClick then pays the
 * reward. RespawnPlayerPosition ends a lost fight without advancing the stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HellGenerator : MonoBehaviour
{
	public Transform enemyHolder;

	public Transform enemyRespawnPoint;

	public Transform playerRespawnPoint;

	public GameObject door;

	public BoxCollider battleFieldBox;

	public GameObject whisper;

	public GameObject hellGatePanel;

	public GameObject rewardPanel;

	public GameObject summonPanel;

	public GameObject welcomePanel;

	public GameObject playerStatPanel;

	public Text str;

	public Text def;

	public Text mining;

	public Text luck;

	public Text avoid;

	public Image enemyImage;

	public Text enemyNameText;

	public Text rewardText;

	public Text capturedText;

	public Text remainText;

	public GameObject completedImage;

	/// <summary>
	/// This is the enemy spawned by OnSummonButtonClick, kept so that RespawnPlayerPosition can
	/// remove it when the player dies.
	/// </summary>
	private Enemy enemy;

	/// <summary>
	/// After sorting, the list is indexed directly by the stage number, so entry 0 is the first
	/// stage's monster.
	/// </summary>
	private List<MonsterData> sortingMonsters = new List<MonsterData>();

	private MonsterLevelComparaer sortMonsterLevelComparaer = new MonsterLevelComparaer();

	/// <summary>
	/// 0 means coins, 1 means stat points and 2 means an item. GetRewardInform sets it and
	/// OnAcceptRewardButtonClick reads it, so the preview must run before the reward is claimed.
	/// </summary>
	private int rewardType;

	private long rewardAmount;

	private string rewardItemName;

	/// <summary>
	/// This flag makes Update schedule the clear only once per fight. Without it, an empty
	/// enemyHolder would queue ShowStageClearPanel every frame.
	/// </summary>
	private bool isPlaying;

	private void Awake()
	{
		isPlaying = false;
		// Only the first sheet of the enemy data is read.
		int count = DataManager.Instance.sheetEnemy.sheets[0].list.Count;
		for (int i = 0; i < count; i++)
		{
			MonsterData monsterData = new MonsterData();
			monsterData.power = DataManager.Instance.sheetEnemy.sheets[0].list[i].Power;
			monsterData.level = DataManager.Instance.sheetEnemy.sheets[0].list[i].Level;
			monsterData.monsterName = DataManager.Instance.sheetEnemy.sheets[0].list[i].Name;
			monsterData.monsterAlias = DataManager.Instance.GetTranslation(monsterData.monsterName);
			int enemyPrefabIdx = DataManager.Instance.GetEnemyPrefabIdx(monsterData.monsterName);
			Enemy enemyPrefab = DataManager.Instance.enemyPrefabs[enemyPrefabIdx];
			monsterData.monsterImage = enemyPrefab.enemyImage;
			sortingMonsters.Add(monsterData);
		}
		// The order of the list after this sort decides which monster each stage number summons.
		sortingMonsters.Sort(sortMonsterLevelComparaer);
	}

	private void Start()
	{
		playerStatPanel.SetActive(false);
		str.text = DataManager.Instance.playerData.strength.ToString();
		def.text = DataManager.Instance.playerData.defence.ToString();
		mining.text = DataManager.Instance.playerData.mining.ToString();
		luck.text = DataManager.Instance.playerData.luck.ToString();
		avoid.text = DataManager.Instance.playerData.avoid.ToString();
		hellGatePanel.SetActive(false);
		whisper.SetActive(true);
		SoundManager.Instance.PlayMusic(BgmClip.MINE);
		door.SetActive(true);
		battleFieldBox.enabled = false;
		// A player who is at stage 200 or beyond but owns no Teleportation gets one on each scene
		// start.
		if (PlayerPrefs.GetInt("MinerHellStage") >= 200 && DataManager.Instance.GetItemData("Teleportation").amount == 0)
		{
			GameManager.Instance.GainItem(DataManager.Instance.GetItemData("Teleportation"), 1);
		}
	}

	private void Update()
	{
		// The count reaches zero once the spawned enemy is destroyed or leaves enemyHolder.
		if (enemyHolder.childCount == 0 && isPlaying)
		{
			isPlaying = false;
			Invoke("ShowStageClearPanel", 2f);
		}
	}

	public void OpenHellGatePanel()
	{
		welcomePanel.SetActive(value: true);
		rewardPanel.SetActive(value: false);
		summonPanel.SetActive(value: false);
		hellGatePanel.SetActive(value: true);
	}

	public void OnAcceptButtonClick()
	{
		welcomePanel.SetActive(value: false);
		rewardPanel.SetActive(value: false);
		summonPanel.SetActive(value: true);
		int stage = PlayerPrefs.GetInt("MinerHellStage", 0);
		completedImage.SetActive(value: false);
		// Once every stage is captured, the image and name keep their last values. The counters
		// still update, so "remain" shows 0.
		if (stage < sortingMonsters.Count)
		{
			enemyImage.sprite = sortingMonsters[stage].monsterImage;
			enemyNameText.text = "Lv." + sortingMonsters[stage].level + " " + sortingMonsters[stage].monsterAlias;
		}
		// This also stores rewardType, rewardAmount and rewardItemName for the later claim. The
		// stage is incremented only after this preview, so the stored reward belongs to the stage
		// being fought.
		rewardText.text = GetRewardInform(stage);
		capturedText.text = stage.ToString();
		remainText.text = (sortingMonsters.Count - stage).ToString();
	}

	private string GetRewardInform(int stage)
	{
		// The fixed item stages are checked before the multiple-of-ten rule, so stage 140 gives an
		// item rather than stat points.
		if (stage == 140)
		{
			rewardType = 2;
			rewardItemName = "ElectronicArmor";
		}
		else if (stage == 160)
		{
			rewardType = 2;
			rewardItemName = "Ambulance";
		}
		else if (stage == 180)
		{
			rewardType = 2;
			rewardItemName = "PersonalTaxi";
		}
		else if (stage == 200)
		{
			rewardType = 2;
			rewardItemName = "Teleportation";
		}
		else if (stage % 10 == 0)
		{
			rewardType = 1;
			// For example, stage 50 gives 50 / 10 * 2 = 10 points. Stage 0 also lands here and
			// gives 0.
			rewardAmount = stage / 10 * 2;
		}
		else
		{
			rewardType = 0;
			// For example, stage 37 gives (37 + 1) * 100000 = 3,800,000 coins.
			rewardAmount = (stage + 1) * 100000;
		}
		if (rewardType == 1)
		{
			return DataManager.Instance.GetTranslation("Stat") + " +" + rewardAmount;
		}
		if (rewardType == 2)
		{
			return DataManager.Instance.GetTranslation(rewardItemName);
		}
		return "$" + Services.GetCommaString(rewardAmount);
	}

	private void ShowStageClearPanel()
	{
		playerStatPanel.SetActive(value: false);
		// This is the only place the stage advances. A death through RespawnPlayerPosition leaves
		// it unchanged.
		int stage = PlayerPrefs.GetInt("MinerHellStage", 0);
		PlayerPrefs.SetInt("MinerHellStage", stage + 1);
		completedImage.SetActive(value: true);
		rewardPanel.SetActive(value: true);
		summonPanel.SetActive(value: false);
		hellGatePanel.SetActive(value: true);
		GameManager.Instance.player.StopPlayer();
		GameManager.Instance.playerObject.transform.position = playerRespawnPoint.position;
		door.SetActive(value: true);
		battleFieldBox.enabled = false;
	}

	public void RespawnPlayerPosition()
	{
		isPlaying = false;
		// Unity's overloaded bool test treats an already destroyed enemy as false, so this skips
		// destroying it a second time.
		if (enemy)
		{
			Object.Destroy(enemy.gameObject);
		}
		door.SetActive(value: true);
		battleFieldBox.enabled = false;
		GameManager.Instance.playerObject.transform.position = playerRespawnPoint.position;
		GameManager.Instance.ShowTranslationMessage("YouDead");
	}

	public void OnAcceptRewardButtonClick()
	{
		if (rewardType == 0)
		{
			GameManager.Instance.GainCoin(rewardAmount);
		}
		else if (rewardType == 1)
		{
			DataManager.Instance.playerData.remainPoints += (int)rewardAmount;
		}
		else if (rewardType == 2)
		{
			GameManager.Instance.GainItem(DataManager.Instance.GetItemData(rewardItemName), 1);
		}
		PlayerPrefs.Save();
		completedImage.SetActive(value: false);
		whisper.SetActive(value: true);
		hellGatePanel.SetActive(value: false);
	}

	public void OnCloseButtonClick()
	{
		// An active completedImage means a cleared stage has not yet been paid, so closing the
		// panel claims the reward instead of just hiding it.
		if (completedImage.activeSelf)
		{
			OnAcceptRewardButtonClick();
			return;
		}
		hellGatePanel.SetActive(value: false);
		GameManager.Instance.DisableSummonMode();
	}

	public void OnSummonButtonClick()
	{
		int stage = PlayerPrefs.GetInt("MinerHellStage", 0);
		// With every stage captured there is no monster to spawn, so the method does nothing.
		if (stage >= sortingMonsters.Count)
		{
			return;
		}
		if (DataManager.Instance.dragonData.hasDragon == 1)
		{
			HudManager.Instance.SetDragon(hasDragon: false);
		}
		HudManager.Instance.OnDisableToggleMenu();
		// The fight starts with armor, gem and helmet removed and only a WoodStick equipped. The
		// pet is removed as well and HP is refilled to maxHp.
		GameManager.Instance.player.EquipArmor(null);
		GameManager.Instance.player.EquipGem(null);
		GameManager.Instance.player.EquipHelmet(null);
		GameManager.Instance.player.EquipWeapon(DataManager.Instance.GetItemData("WoodStick"));
		GameManager.Instance.ShowTranslationMessage("ReleaseAllItems");
		PetManager.Instance.DestroyPet();
		DataManager.Instance.playerData.hp = DataManager.Instance.playerData.maxHp;
		door.SetActive(value: false);
		battleFieldBox.enabled = true;
		// The integer Random.Range excludes its upper bound, so this picks one of the spawn
		// point's children uniformly.
		Transform respawnPoint = enemyRespawnPoint.GetChild(Random.Range(0, enemyRespawnPoint.childCount));
		GameManager.Instance.isChallengeMode = true;
		int enemyPrefabIdx = DataManager.Instance.GetEnemyPrefabIdx(sortingMonsters[stage].monsterName);
		// Parenting the enemy under enemyHolder is what lets Update detect the clear through
		// childCount.
		enemy = Object.Instantiate(DataManager.Instance.enemyPrefabs[enemyPrefabIdx], respawnPoint.position, respawnPoint.rotation, enemyHolder);
		isPlaying = true;
		hellGatePanel.SetActive(value: false);
		whisper.SetActive(value: false);
		playerStatPanel.SetActive(value: true);
		GameManager.Instance.ShowTranslationMessage("SummonMonsterFromTheHell");
	}
}
