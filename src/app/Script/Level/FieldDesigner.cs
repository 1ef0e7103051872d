/*
 * Sets up a field scene from the data row for the player's start scene. It builds a shuffled queue
 * of grid points over mapBoundary, then places the chest, enemies and minerals at the nearest
 * navmesh points to coordinates drawn from that queue. It then starts a 0.1-second polling loop.
 * The loop treats the child counts of enemyHolder and mineralHolder as the only record of what
 * remains: it sends counts and nearest distances to the HUD and grants a one-time reward when a
 * holder empties. Clearing the enemies may first spawn a boss, rolled against the combined field
 * and player boss chance, and the boss must then be cleared before the enemy reward is granted.
 * GenerateShuffledData must run before any spawn, since each placement draws from shuffledTile.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FieldDesigner : MonoBehaviour {
  [Header("Holder")]
  public Transform enemyHolder;
  public Transform mineralHolder;
  [Header("Random Items")]
  public GameObject randomChest;
  public Rect mapBoundary;

  /// <summary>
  /// Spacing in world units between candidate spawn points; it also divides the boundary size to
  /// get the grid counts.
  /// </summary>
  static int SCALE_FACTOR = 5;

  private DataSheetField.Param fieldData;
  /// <summary>
  /// Prefab indices of the field's enemy types, rebuilt on each RespawnEnemy call; a type listed
  /// twice is drawn twice as often.
  /// </summary>
  private List<int> enemiesIdx = new List<int>();
  /// <summary>
  /// Set only when a chest is actually dropped; the watcher skips chest distance while it is null.
  /// </summary>
  private Transform chestLocation;
  /// <summary>
  /// Cached in DropRandomItem; the watcher does nothing while it is null.
  /// </summary>
  private Transform player;
  /// <summary>
  /// Set from a boss spawn until the empty holder is handled again, so the no-enemies branch does
  /// not roll a second boss.
  /// </summary>
  private bool isBossState;
  /// <summary>
  /// Latch so the mineral clear reward is granted once per field load.
  /// </summary>
  private bool isMineralRewardDone;
  /// <summary>
  /// Latch so the enemy clear reward is granted once per field load.
  /// </summary>
  private bool isEnemyRewardDone;
  private Queue<Vector3> shuffledTile;
  /// <summary>
  /// Whole-number percentage compared against Random.Range(0, 100) in the watcher.
  /// </summary>
  private int bossChance;

  /// <summary>
  /// Rotates the queue: the front point moves to the back, so successive calls return every grid
  /// point once before repeating, and the queue never shrinks. The queue is empty when width or
  /// height is under 10 units (two cells), and Dequeue then throws.
  /// </summary>
  public Vector3 GetRandomCoord() {
    Vector3 coord = shuffledTile.Dequeue();
    shuffledTile.Enqueue(coord);
    return coord;
  }

  void Start() {
    SoundManager.Instance.PlayMusic(BgmClip.FIELD);
    // The field row is keyed by the scene the player started in.
    fieldData = DataManager.Instance.GetFieldData (DataManager.Instance.playerData.startSceneName);

    // Must precede every spawner, because each one draws coordinates from the queue.
    GenerateShuffledData ();
    // Also caches the player transform that the watcher needs.
    DropRandomItem ();
    RespawnEnemy ();
    RespawnMineral ();
    isMineralRewardDone = false;
    isEnemyRewardDone = false;
    // The sum is cast to int, dropping any fraction.
    bossChance = (int) (fieldData.BossPercent + DataManager.Instance.playerData.bossChance);
    HudManager.Instance.ToggleBossChance (bossChance);
    StartCoroutine ("ActivateWatcher");
  }

  /// <summary>
  /// Polls forever, yielding the same WaitForSeconds instance each tick.
  /// </summary>
  IEnumerator ActivateWatcher() {
    WaitForSeconds waits = new WaitForSeconds(0.1f);

    while( true ) {
      if( player != null ) {
        if( chestLocation ) {
          HudManager.Instance.RefreshChestLocation( Vector3.Distance( player.position, chestLocation.position ) );
        }

        if( enemyHolder.childCount > 0 ) {
          HudManager.Instance.RefreshEnemy( enemyHolder.childCount );
          HudManager.Instance.RefreshEnemyLocation( GetClosestEnemyPosition() );
        } else if( enemyHolder.childCount == 0 && !isEnemyRewardDone ) {
          // A boss needs three things: the field names one, no boss state is active, and the roll
          // passes. The roll is 0 to 99, so a chance of 30 passes on 31 of 100 rolls, and 99 or
          // more always passes. If RespawnBoss finds no navmesh point, the holder stays empty, and
          // the next tick takes the reward branch because isBossState is now set.
          if (fieldData.Boss.CompareTo ("UNDEFINED") != 0 && !isBossState && bossChance >= Random.Range (0, 100)) {
            HudManager.Instance.TurnOnBossExitHud ();
            RespawnBoss ();
            isBossState = true;
          } else {
            HudManager.Instance.RefreshEnemy( enemyHolder.childCount );
            isEnemyRewardDone = true;
            FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage( DataManager.Instance.GetTranslation( "FieldEnemyKillComplete" ) );
            GameManager.Instance.ShowTranslationMessage( "FieldEnemyCompleteReward" );
            GetFieldEnemyClearReward();
            HudManager.Instance.TurnOnFieldClearHud();
          }

        } else if( enemyHolder.childCount == 0 && isBossState ) {
          // Reached only after isEnemyRewardDone is set. It handles a boss spawned by a public
          // RespawnBoss call after the clear reward: once that boss is gone, the stage-clear HUD
          // shows and boss state resets.
          HudManager.Instance.RefreshEnemy (0);
          HudManager.Instance.TurnOnStageCleaHud (false);
          isBossState = false;
        }

        // Minerals use the same latch pattern, without a boss step.
        if( mineralHolder.childCount > 0 ) {
          HudManager.Instance.RefreshMineral( mineralHolder.childCount );
          HudManager.Instance.RefreshMineralLocation( GetClosestMineralPosition() );
        } else if( mineralHolder.childCount == 0 && !isMineralRewardDone ) {
          HudManager.Instance.RefreshMineral( mineralHolder.childCount );
          isMineralRewardDone = true;
          FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage( DataManager.Instance.GetTranslation( "MineMineralGatheringComplete" ) );
          GameManager.Instance.ShowTranslationMessage( "MineMineralCompleteReward" );
          GetFieldMineralClearReward ();
          HudManager.Instance.TurnOnRetryHud();
        }
      }

      yield return waits;
    }
  }

  /// <summary>
  /// Price scales linearly with boss level; for example, level 7 costs 700000.
  /// </summary>
  public double RespawnBossPrice() {
    int bossLevel = DataManager.Instance.GetEnemyData( fieldData.Boss ).Level;
    return bossLevel * 100000d;
  }

  public void RespawnBoss() {
    // The player's accumulated boss chance is consumed by every call, even when no navmesh point
    // is found and no boss appears.
    DataManager.Instance.playerData.bossChance = 0;
    isBossState = true;

    NavMeshHit closestHit;
    // Uses the nearest navmesh point within 100 units of the next queued coordinate; on a miss,
    // nothing spawns.
    if( NavMesh.SamplePosition( GetRandomCoord(), out closestHit, 100f, NavMesh.AllAreas ) ) {
      int idx = DataManager.Instance.GetEnemyPrefabIdx( fieldData.Boss );
      Enemy enemyPrefab = DataManager.Instance.enemyPrefabs[ idx ];
      Instantiate( enemyPrefab, closestHit.position, Quaternion.identity, enemyHolder );
      FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage( DataManager.Instance.GetTranslation( "BossAppeared" ) );
    }
  }

  public void EscapeBoss() {
    // Acts only when exactly one enemy remains, taking it to be the boss. Destroy completes at the
    // end of the frame, so the watcher sees the empty holder on a later tick.
    if (enemyHolder.childCount == 1) {
      GameObject boss = enemyHolder.GetChild (0).gameObject;
      Destroy (boss);
    }
  }

  /// <summary>
  /// Grants one fixed reward keyed by field name; a name not listed grants nothing. Random.Range
  /// with int arguments excludes the maximum, so (10, 20) yields 10 through 19.
  /// </summary>
  void GetFieldEnemyClearReward() {
    //Gain Reward For Currency Enemy Kill
    if (fieldData.Name.CompareTo ("AfricaGrass") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("SteelBall"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Alps") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Bottle"), Random.Range (10, 30));
    } else if (fieldData.Name.CompareTo ("AtlanticOcean") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (10, 100), 0);
    } else if (fieldData.Name.CompareTo ("EastSea") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (10, 100), 0);
    } else if (fieldData.Name.CompareTo ("Everest") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Rock"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Greenland") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (10, 100), 0);
    } else if (fieldData.Name.CompareTo ("IndianOcean") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Plastic"), Random.Range (20, 30));
    } else if (fieldData.Name.CompareTo ("Mongolia") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (200, 500), 0);
    } else if (fieldData.Name.CompareTo ("PacificOcean") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (10, 100), 0);
    } else if (fieldData.Name.CompareTo ("Sahara") == 0) {
      GameManager.Instance.GainCoinExp (0, Random.Range (50, 100));
    } else if (fieldData.Name.CompareTo ("SuezCanal") == 0) {
      GameManager.Instance.GainCoinExp (Random.Range (500, 2000), 0);
    } else if (fieldData.Name.CompareTo ("Manju") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("PineTree"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Siberia") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("IceBlock"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("MiddleEast") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Oil"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Amazon") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("OxygenMask"), Random.Range (5, 10));
    } else if (fieldData.Name.CompareTo ("WildAfrica") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Gold"), Random.Range (5, 20));
    } else if (fieldData.Name.CompareTo ("Chernobyl") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Gold"), Random.Range (10, 30));
    } else if (fieldData.Name.CompareTo ("NorthPole") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("DiamondStone"), Random.Range (5, 20));
    } else if (fieldData.Name.CompareTo ("Alaska") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Oxygen"), Random.Range (30, 40));
    } else if (fieldData.Name.CompareTo ("AbandomMineField") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Briquette"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Mars") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("MarsSoil"), Random.Range (20, 40));
    } else if (fieldData.Name.CompareTo ("Bermuda") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Sapphire"), Random.Range (20, 40));
    } else if (fieldData.Name.CompareTo ("Madagascar") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Vanilla"), Random.Range (20, 30));
    } else if (fieldData.Name.CompareTo ("Antarctica") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Ice"), Random.Range (30, 60));
    } else if (fieldData.Name.CompareTo ("BlackLand") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Wheat"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("MarsSectorB") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("MarsMetal"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("MarsSectorF") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Magnet"), Random.Range (5, 10));
    } else if (fieldData.Name.CompareTo ("MarsSectorH") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("MarsSoilDummy"), Random.Range (5, 10));
    } else if (fieldData.Name.CompareTo ("CoffeeFarm") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Coffee"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("UyuniDesert") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Lithium"),  Random.Range (2, 8));
    } else if (fieldData.Name.CompareTo ("BalticSea") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Gold"), Random.Range (10, 15));
    } else if (fieldData.Name.CompareTo ("Winery") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("Wine"), Random.Range (2, 8));
    } else if (fieldData.Name.CompareTo ("MarsSectorC") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("MarsStone"), Random.Range (10, 20));
    } else if (fieldData.Name.CompareTo ("Pampas") == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData ("WaterTank"), Random.Range (5, 10));
    } 
  }

  void GetFieldMineralClearReward() {
    //Gain Reward On Minerals Target Clear
    string[] minerals = fieldData.Minerals.Split (' ');
    // Picks one mineral type uniformly from the field's space-separated list.
    int rand = Random.Range (0, minerals.Length);
    ItemData itemData = DataManager.Instance.GetItemData( minerals[ rand ] );
    // Float range inclusive of both ends: MaxMinerals 10 gives 8.0 to 12.0, truncated to 8 through
    // 12.
    float value = Random.Range (fieldData.MaxMinerals * 0.8f, fieldData.MaxMinerals * 1.2f);
    GameManager.Instance.GainItem (itemData, (int) value);

    // The roll is 0 to 5, a one-in-six chance of one extra CitCoin.
    if (Random.Range (0, 6) == 0) {
      GameManager.Instance.GainItem (DataManager.Instance.GetItemData("CitCoin"), 1);
    }
  }

  float GetClosestMineralPosition() {
    // 100000 marks "none found". The result is 0 when the holder is empty or every mineral is at
    // least that far away.
    float closest = 100000f;

    for( int i = 0 ; i < mineralHolder.childCount ; i++ ) {
      float value = Vector3.Distance( player.position, mineralHolder.GetChild( i ).transform.position );

      if( value < closest ) {
        closest = value;
      }
    }

    if( closest != 100000f ) {
      return closest;
    } else {
      return 0;
    }
  }

  float GetClosestEnemyPosition() {
    // Same scan as for minerals: 0 when there are no enemies or all are 100000 units or more away.
    float closest = 100000f;

    for( int i = 0 ; i < enemyHolder.childCount ; i++ ) {
      float value = Vector3.Distance( player.position, enemyHolder.GetChild( i ).transform.position );

      if( value < closest ) {
        closest = value;
      }
    }

    if( closest != 100000f ) {
      return closest;
    } else {
      return 0;
    }
  }

  void RespawnEnemy() {
    // Each attempt can miss the navmesh, so fewer than MaxEnemies may appear.
    int enemyNum = fieldData.MaxEnemies; 
    enemiesIdx.Clear();
    string[] enemies = fieldData.Enemies.Split( ' ' );
    for( int i = 0 ; i < enemies.Length ; i++ ) {
      int idx = DataManager.Instance.GetEnemyPrefabIdx( enemies[ i ] );
      enemiesIdx.Add( idx );
    }

    int j;
    for( j = 0 ; j < enemyNum ; j++ ) {
      NavMeshHit closestHit;
      if( NavMesh.SamplePosition( GetRandomCoord(), out closestHit, 100f, NavMesh.AllAreas ) ) {
        // Each spawn picks a type uniformly from enemiesIdx.
        int idx = enemiesIdx[ Random.Range( 0, enemiesIdx.Count ) ];
        Instantiate( DataManager.Instance.enemyPrefabs[idx], closestHit.position, Quaternion.identity, enemyHolder );
      }
    }
  }

  void RespawnMineral() {
    //Respawn Minerals 
    string[] minerals = fieldData.Minerals.Split (' ');
    // Each placement picks a mineral type independently; attempts that miss the navmesh are
    // dropped.
    int mineralNum = fieldData.MaxMinerals;

    int j;
    for( j = 0 ; j < mineralNum ; j++ ) {
      NavMeshHit closestHit;
      if( NavMesh.SamplePosition( GetRandomCoord(), out closestHit, 100f, NavMesh.AllAreas ) ) {
        ItemData itemData = DataManager.Instance.GetItemData(minerals [Random.Range (0, minerals.Length)]);
        // Spawns the item's model prefab as the collectible.
        Instantiate( itemData.model, closestHit.position, Quaternion.identity, mineralHolder );
      }
    }
  }

  void GenerateShuffledData() {
    List<Vector3> tiles = new List<Vector3>();

    // Example: a 100x50 boundary gives w=20 and h=10. The loops skip index 0 and stop before w and
    // h, producing 19*9=171 points from (x+5, y+5) to (x+95, y+45). The Rect's y becomes world z,
    // and world y is 0.
    int w = (int)(mapBoundary.width / SCALE_FACTOR);
    int h = (int)(mapBoundary.height / SCALE_FACTOR);

    for (int x = 1; x < w; x++) {
      for (int y = 1; y < h; y++) {
        tiles.Add (new Vector3 (mapBoundary.x + x * SCALE_FACTOR, 0, mapBoundary.y + y * SCALE_FACTOR ));
      }
    }

    // The queue keeps the shuffled array's order.
    shuffledTile = new Queue<Vector3>(Utility.ShuffleArray<Vector3>(tiles.ToArray ()));
  }

  void DropRandomItem() {
    // If no Player exists, FindObjectOfType returns null and reading .transform throws.
    player = FindObjectOfType<Player>().transform;

    // Random.Range(0, 2) yields 0 or 1, a 50% chance of a chest.
    if (Random.Range (0, 2) == 1) {
      DropChest ();
    }
  }

  void DropChest () {
    NavMeshHit closestHit;
    if( randomChest && NavMesh.SamplePosition( GetRandomCoord(), out closestHit, 100f, NavMesh.AllAreas ) ) {
      // Moves the existing chest object rather than creating one; the navmesh point is written to
      // localPosition.
      randomChest.transform.localPosition = closestHit.position;
      // Setting this turns on chest distance updates in the watcher.
      chestLocation = randomChest.transform;
      HudManager.Instance.TurnOnChestHud();
      GameManager.Instance.ShowTranslationMessage( "ChestDropped" );
    }
  }
}
