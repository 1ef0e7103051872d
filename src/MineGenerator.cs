/*
 * Builds a tile mine level from the data row for the player's current mine type and floor, then
 * runs the HUD distance readouts, an optional chest, minerals and a repeating trap during play.
 * GenerateField loads the row, clears old tiles, fills the base class's Maze grid, and turns its
 * cells into ground, wall or prop tiles. Each walkable cell it records goes into one shuffled,
 * cycling queue. GetRandomCoord draws from that queue, so minerals, the exit and the chest all
 * take positions from the same rotation. Awake builds everything that Start later reads.
 */
using System.Collections;
using System.Collections.Generic;
using static DataSheetMine;
using UnityEngine;
using UnityEngine.AI;

// Dungeon Generator per Mine data
public class MineGenerator : MazeBase
{
	[Header("Attributes")]
	public GameObject mineEnterance;
	public GameObject randomChest;

	[Header("Theme")]
	public GameObject[] minePrefabs;

	/// <summary>
	/// Row chosen in GenerateField; the trap coroutine, mineral spawning and clear reward all read
	/// it afterwards.
	/// </summary>
	private DataSheetMine.Param currentMap;
	/// <summary>
	/// Cells that received a ground tile during the latest GenerateField call; it is cleared at the
	/// start of each call.
	/// </summary>
	private List<Coord> openCoords = new List<Coord>();
	/// <summary>
	/// Rotating queue: GetRandomCoord dequeues and re-enqueues, so the count never drops, but
	/// Dequeue throws if the queue was built from zero open cells.
	/// </summary>
	private Queue<Coord> shuffledOpenCoords;
	/// <summary>
	/// World spacing between grid cells; cell (2,5) is placed at x 6.4, z 16.0.
	/// </summary>
	private float tileSize = 3.2f;
	private Transform player;
	private Transform chestLocation;
	private Transform mineralHolder;

	// Use this for initialization
	void Awake()
	{
		// Generating here means currentMap and the NavMesh already exist when Start reads the trap
		// setting and places the chest.
		GenerateField();
	}

	void Start()
	{
		SoundManager.Instance.PlayMusic(BgmClip.MINE);

		FindObjectOfType<MineRespawner>().StartMineRespawner();
		player = FindObjectOfType<Player>().transform;
		// The integer Range excludes 3, so it yields 0, 1 or 2 and passes two times in three;
		// DropChest rolls 1 in 4 more, so a chest appears one time in six.
		if (Random.Range(0, 3) <= 1)
		{
			DropChest();
		}

		// A Trap of "UNDEFINED" means no trap; any other name starts an endless coroutine.
		if (currentMap.Trap.CompareTo("UNDEFINED") != 0)
		{
			StartCoroutine("ActivateTrap");
		}
	}

	public void Update()
	{
		var dist = Vector3.Distance(player.position, mineEnterance.transform.position);
		HudManager.Instance.RefreshExitDistance(dist);

		// chestLocation is set only when DropChest found a NavMesh point, so the chest distance
		// updates only then.
		if (chestLocation)
		{
			HudManager.Instance.RefreshChestLocation(Vector3.Distance(player.position, chestLocation.position));
		}
	}

	public DataSheetMine.Param GetCurrentMap()
	{
		return currentMap;
	}

	public void GenerateField()
	{
		// mineType and currentFloor are written by MinePanel before the scene loads.
		currentMap = DataManager.Instance.GetMineData(DataManager.Instance.playerData.mineType, DataManager.Instance.playerData.currentFloor);

		width = currentMap.Width;
		height = currentMap.Height;

		openCoords.Clear();
		// Seeds the base class generator with a value from 0 to 999 drawn from Unity's Random.
		pseudoRandom = new System.Random(Random.Range(0, 1000));
		// Goes from the last child to the first so the indices stay valid while children are
		// removed; DestroyImmediate removes them before new tiles are created.
		for (int i = transform.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}

		transform.DetachChildren();

		GenerateMaze();
		MakeExtraRoad(currentMap.Roads);

		// 0 means an open cell and 1 a solid one; cells with any other value get no tile.
		for (int x = 0; x <= Maze.GetUpperBound(0); x++)
		{
			for (int y = 0; y <= Maze.GetUpperBound(1); y++)
			{
				if (Maze[x, y] == 0)
				{
					CreateGroundTile(x, y);
					openCoords.Add(new Coord(x, y));
				}
				else if (Maze[x, y] == 1)
				{
					// If the floor has no walls, each solid cell has a coin flip: on 1 it becomes
					// walkable ground and is added to openCoords, and on 0 it becomes a prop.
					if (currentMap.HasWall == 1)
					{
						CreateWallTile(x, y);
					}
					else
					{
						if (Random.Range(0, 2) == 1)
						{
							CreateGroundTile(x, y);
							openCoords.Add(new Coord(x, y));
						}
						else
						{
							CreateObjectTile(x, y);
						}
					}
				}
			}
		}

		// The order is shuffled only here; every later GetRandomCoord call cycles through this one
		// fixed order.
		shuffledOpenCoords = new Queue<Coord>(Utility.ShuffleArray(openCoords.ToArray()));

		// This must come after the queue is built, because RespawnMinerals draws its positions
		// from it.
		if (currentMap.MaxMinerals > 0)
		{
			RespawnMinerals();
		}

		//Unity 5.5 new navi system API
		var surface = GetComponent<NavMeshSurface>();
		// The NavMesh is baked only after all tiles exist, so it covers them; DropChest samples it
		// in Start.
		surface.BuildNavMesh();

		ExitGatePositioning();
	}

	/// <summary>
	/// Tests up to ten queued cells with IsConnectedRoad and keeps the first that passes; if none
	/// passes, the cell tested last is used. The height is the top of this object's BoxCollider: a
	/// size.y of 2 with a center.y of 0.5 gives 1.5.
	/// </summary>
	void ExitGatePositioning()
	{
		mineEnterance.SetActive(true);

		var exit = GetRandomCoord();
		for (int i = 0; i < 10; ++i)
		{
			exit = GetRandomCoord();
			Vector2 testEntrance = new Vector2(exit.x, exit.y);
			if (IsConnectedRoad(testEntrance))
			{
				break;
			}
		}

		var height = GetComponent<BoxCollider>().size.y / 2 + GetComponent<BoxCollider>().center.y;
		mineEnterance.transform.localPosition = new Vector3(exit.x * tileSize, height, exit.y * tileSize);
	}

	/// <summary>
	/// Empties the scene object named MineralHolder, then spawns MaxMinerals models at queued
	/// cells. Once more minerals than open cells are requested, the cells repeat, and only the
	/// random offset separates minerals that share a cell.
	/// </summary>
	void RespawnMinerals()
	{
		mineralHolder = GameObject.Find("MineralHolder").transform;
		for (var i = mineralHolder.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(mineralHolder.GetChild(i).gameObject);
		}

		mineralHolder.DetachChildren();

		var height = GetComponent<BoxCollider>().size.y / 2 + GetComponent<BoxCollider>().center.y;
		// Minerals is a space-separated list of item names; each spawn picks one of them with
		// equal chance.
		var minerals = currentMap.Minerals.Split(' ');

		for (var i = 0; i < currentMap.MaxMinerals; i++)
		{
			var randomCoord = GetRandomCoord();
			// A random point within 1 unit of the cell centre; its y value is used as the world z
			// offset.
			var point = Random.insideUnitCircle;
			var itemData = DataManager.Instance.GetItemData(minerals[Random.Range(0, minerals.Length)]);
			Instantiate(itemData.model, new Vector3(randomCoord.x * tileSize + point.x, height, randomCoord.y * tileSize + point.y), Quaternion.identity, mineralHolder);
		}

		StartCoroutine("ActivateMineralWatcher");
	}

	/// <summary>
	/// Polls every 0.1 s while the holder has children and sends the nearest distance to the HUD.
	/// When the last mineral leaves the holder, it grants the clear reward once and shows the retry
	/// HUD.
	/// </summary>
	IEnumerator ActivateMineralWatcher()
	{
		WaitForSeconds waits = new WaitForSeconds(0.1f);
		while (mineralHolder.childCount > 0)
		{
			if (player != null)
			{
				HudManager.Instance.RefreshMineralLocation(GetClosestMineralPosition());
			}

			yield return waits;
		}

		FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage(DataManager.Instance.GetTranslation("MineMineralGatheringComplete"));
		GameManager.Instance.ShowTranslationMessage("MineMineralCompleteReward");
		GetMineralClearReward();
		HudManager.Instance.TurnOnRetryHud();
	}

	/// <summary>
	/// Returns a distance, not a position, and gives 0 when no minerals remain (the 100000 start
	/// value is never replaced).
	/// </summary>
	float GetClosestMineralPosition()
	{
		float closestDist = 100000;
		for (var i = 0; i < mineralHolder.childCount; i++)
		{
			var mineralPos = mineralHolder.GetChild(i).transform.position;
			var dist = Vector3.Distance(player.position, mineralPos);

			if (dist < closestDist)
			{
				closestDist = dist;
			}
		}

		return (closestDist != 100000) ? closestDist : 0;
	}

	void GetMineralClearReward()
	{
		var minerals = currentMap.Minerals.Split(' ');
		var mineral = Random.Range(0, minerals.Length);
		var itemData = DataManager.Instance.GetItemData(minerals[mineral]);
		// With MaxMinerals 10 this draws from 4 to 8, and the cast cuts off the fraction.
		var reward = Random.Range(currentMap.MaxMinerals * 0.4f, currentMap.MaxMinerals * 0.8f);
		GameManager.Instance.GainItem(itemData, (int)reward);

		// One chance in four of an extra CitCoin.
		if (Random.Range(0, 4) == 0)
		{
			GameManager.Instance.GainItem(DataManager.Instance.GetItemData("CitCoin"), 1);
		}
	}

	void CreateGroundTile(int x, int y)
	{
		GameObject modle = GetWallTheme(0);

		Vector3 pos = new Vector3(x * tileSize, 0, y * tileSize);
		Instantiate(modle, pos, Quaternion.identity, transform);
	}

	/// <summary>
	/// Prefab index 0 is used for ground and 3 for the four corners; 1 and 2 are used for border
	/// walls, and 4 to 7 for inner walls chosen by the neighbour mask.
	/// </summary>
	GameObject GetWallTheme(int idx)
	{
		return minePrefabs[idx];
	}

	/// <summary>
	/// With a single prefab the cell gets no tile at all; otherwise a random prefab from index 1
	/// upward is used.
	/// </summary>
	void CreateObjectTile(int x, int y)
	{
		if (minePrefabs.Length == 1)
			return;

		int rand = Random.Range(1, minePrefabs.Length);
		if (rand >= 1)
		{
			GameObject modle = GetWallTheme(rand);

			Vector3 pos = new Vector3(x * tileSize, 0, y * tileSize);
			Instantiate(modle, pos, Quaternion.identity, transform);
		}
	}

	/// <summary>
	/// Corners are handled first, then the four borders, then inner cells by the GetWallType mask.
	/// On the left border, 7 means the cells above, below and to the right are solid.
	/// </summary>
	void CreateWallTile(int x, int y)
	{
		Quaternion rotation = Quaternion.identity;
		GameObject modle = null;
		if (x == 0 && y == 0)
		{
			modle = GetWallTheme(3);
			rotation = Quaternion.Euler(0f, 90f, 0f);
		}
		else if (x == 0 && y == height - 1)
		{
			modle = GetWallTheme(3);
			rotation = Quaternion.Euler(0f, 180f, 0f);
		}
		else if (x == width - 1 && y == 0)
		{
			modle = GetWallTheme(3);
			rotation = Quaternion.Euler(0f, 0f, 0f);
		}
		else if (x == width - 1 && y == height - 1)
		{
			modle = GetWallTheme(3);
			rotation = Quaternion.Euler(0f, 270f, 0f);
		}
		else if (x == 0)
		{
			if (GetWallType(x, y) == 7)
			{
				modle = GetWallTheme(2);
				rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			else
			{
				modle = GetWallTheme(1);
				rotation = Quaternion.Euler(0f, 180f, 0f);
			}
		}
		else if (x == width - 1)
		{
			if (GetWallType(x, y) == 13)
			{
				modle = GetWallTheme(2);
				rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else
			{
				modle = GetWallTheme(1);
				rotation = Quaternion.Euler(0f, 0f, 0f);
			}
		}
		else if (y == 0)
		{
			if (GetWallType(x, y) == 11)
			{
				modle = GetWallTheme(2);
				rotation = Quaternion.Euler(0f, 90f, 0f);
			}
			else
			{
				modle = GetWallTheme(1);
				rotation = Quaternion.Euler(0f, 90f, 0f);
			}
		}
		else if (y == height - 1)
		{
			if (GetWallType(x, y) == 14)
			{
				modle = GetWallTheme(2);
				rotation = Quaternion.Euler(0f, 270f, 0f);
			}
			else
			{
				modle = GetWallTheme(1);
				rotation = Quaternion.Euler(0f, 270f, 0f);
			}
		}
		else
		{
		// Mask 0 (no solid neighbour) and border-only values have no case, so modle stays null and
		// a ground tile is placed, but that cell is not added to openCoords.
		var wallType = GetWallType(x, y);
			switch (wallType)
			{
				case 15:
					modle = GetWallTheme(7);
					break;

				case 10:
				case 8:
				case 2:
					modle = GetWallTheme(4);
					rotation = Quaternion.Euler(0f, 90f, 0f);
					break;

				case 5:
				case 1:
				case 4:
					modle = GetWallTheme(4);
					break;

				case 3:
					modle = GetWallTheme(6);
					rotation = Quaternion.Euler(0f, 180f, 0f);
					break;

				case 6:
					modle = GetWallTheme(6);
					rotation = Quaternion.Euler(0f, 270f, 0f);
					break;

				case 9:
					modle = GetWallTheme(6);
					rotation = Quaternion.Euler(0f, 90f, 0f);
					break;

				case 12:
					modle = GetWallTheme(6);
					rotation = Quaternion.Euler(0f, 0f, 0f);
					break;

				case 7:
					modle = GetWallTheme(5);
					rotation = Quaternion.Euler(0f, 180f, 0f);
					break;

				case 11:
					modle = GetWallTheme(5);
					rotation = Quaternion.Euler(0f, 90f, 0f);
					break;

				case 13:
					modle = GetWallTheme(5);
					rotation = Quaternion.Euler(0f, 0f, 0f);
					break;

				case 14:
					modle = GetWallTheme(5);
					rotation = Quaternion.Euler(0f, 270f, 0f);
					break;
			}
		}

		if (modle)
		{
			Vector3 pos = new Vector3(x * tileSize, 0, y * tileSize);
			GameObject wallTile = Instantiate(modle, pos, rotation, transform);
			// Instantiate with a parent applies the rotation in world space; this line reapplies
			// it relative to this object.
			wallTile.transform.localRotation = rotation;
		}
		else
		{
			CreateGroundTile(x, y);
		}
	}

	/// <summary>
	/// Sets bit 3 for a solid cell at x-1, bit 1 for x+1, bit 2 for y-1 and bit 0 for y+1. Solid
	/// cells to the left and above give 8|1 = 9, so a value from 0 to 15 comes back.
	/// </summary>
	int GetWallType(int x, int y)
	{
		var type = 0;

		// We are sampling Xminus, Xplus, Yminus, Yplus
		if (x - 1 >= 0 && Maze[x - 1, y] == 1)
		{
			type |= (1 << 3);
		}
		if (x + 1 < width && Maze[x + 1, y] == 1)
		{
			type |= (1 << 1);
		}
		if (y - 1 >= 0 && Maze[x, y - 1] == 1)
		{
			type |= (1 << 2);
		}
		if (y + 1 < height && Maze[x, y + 1] == 1)
		{
			type |= (1 << 0);
		}

		return type;
	}

	public Coord GetRandomCoord()
	{
		Coord randomCoord = shuffledOpenCoords.Dequeue();
		shuffledOpenCoords.Enqueue(randomCoord);
		return randomCoord;
	}

	/// <summary>
	/// Samples the NavMesh within 30 units of a point 5 units above a queued cell. If sampling
	/// fails, the chest stays where it is and its HUD stays off, but the message is still shown.
	/// </summary>
	void DropChest()
	{
		if (randomChest && Random.Range(0, 4) == 1)
		{
			var randomPosition = GetRandomCoord();
			NavMeshHit hit;
			if (NavMesh.SamplePosition(new Vector3(randomPosition.x * tileSize, 5, randomPosition.y * tileSize), out hit, 30.0f, NavMesh.AllAreas))
			{
				randomChest.transform.localPosition = hit.position;
				chestLocation = randomChest.transform;
				player = FindObjectOfType<Player>().transform;
				HudManager.Instance.TurnOnChestHud();
			}
			GameManager.Instance.ShowTranslationMessage("ChestDropped");
		}
	}

	/// <summary>
	/// Runs until this component stops, waiting TrapRate plus 1 to 5 seconds between drops. Each
	/// trap spawns 20 units above the player, offset by -15 to 14 on x and z, and aims at the
	/// player's position at that moment. The coroutine ends at once if no prefab matches.
	/// </summary>
	IEnumerator ActivateTrap()
	{
		var trapPrefab = DataManager.Instance.GetMineTrap(currentMap.Trap);
		if (trapPrefab)
		{
			while (true)
			{
				yield return new WaitForSeconds(currentMap.TrapRate + Random.Range(1f, 5f));
				var from = player.position + new Vector3(Random.Range(-15, 15), 20, Random.Range(-15, 15));
				var target = player.position;

				var trap = Instantiate(trapPrefab, from, Quaternion.identity, transform);
				trap.Aiming(from, target);
			}
		}
	}
}
