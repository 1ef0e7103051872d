/*
 * Spawns a floor's regular enemies and, by chance, its boss, then watches them and drives the
 * floor-clear flow and rewards. StartMineRespawner must be called before Unity runs Start, because
 * Start reads mapData, which only StartMineRespawner assigns. Every enemy and the boss are
 * instantiated as children of this object, so the watcher coroutine uses transform.childCount as
 * the live enemy count. isBossState, isMapClear and bossChance are shared between the watcher,
 * RespawnBoss and EscapeBoss, and together decide whether an empty floor spawns a boss or counts
 * as cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// 적대적 몹과 보스 생성 및 맵(층) 클리어 상태 제어
public class MineRespawner : MonoBehaviour
{
    /// <summary>
    /// Static, so all respawner instances share one count; it is only set to the spawn target and
    /// is not decremented here.
    /// </summary>
    public static int remainEnemies = 0;  // 현재까지 남은 적수

    private bool isMapClear = false;
    private bool isBossState = false;

    private DataSheetMine.Param mapData;  // 현재 맵(층)의 Data Instance
    private MineGenerator mineGenerator;  // 미로 생성 Instance - (맵 초기화)
    private Transform player;             // 플레이어

    private Transform exitGate;           // 맵(층) 탈출문 객체
    private List<int> enemiesIdx = new List<int>(); // 적 프리팹 배열의 개별 인덱스

    private int bossChance;              // 보스 출현 확률

    public void Start()
    {
        player = FindObjectOfType<Player>().transform;

        HudManager.Instance.TurnOnExitHud();
        // The map's base boss chance plus the player's stored bonus, truncated to an int
        // percentage.
        bossChance = (int)(mapData.BossPercent + DataManager.Instance.playerData.bossChance);
        HudManager.Instance.ToggleBossChance(bossChance);
    }

    // 지정된 맵의 보스와 적들을 생성, 개별적으로 Boss와 Enemy는 소멸되도 독자적으로 살아가고 움직인다.
    public void StartMineRespawner()
    {
        // Respawner가 생성되는 시점에 미로를 생성한 MineGenerator를 찾는다.
        mineGenerator = FindObjectOfType<MineGenerator>();

        // 층을 탈출하는 문을 찾는다. (지상으로 탈출)
        exitGate = mineGenerator.mineEnterance.transform;

        // 현재 맵 정보를 갖고오고
        mapData = mineGenerator.GetCurrentMap();
        isMapClear = false;

        // 적 삽입 리스트를 초기화
        enemiesIdx.Clear();

        // 몹 생성 배열에서 개별 몹의 인덱스를 찾는다.
        string[] monsters = mapData.Enemies.Split(' ');
        // Each space-separated name in the map's enemy list adds one pool entry, so a name listed
        // twice is picked twice as often.
        for (int i = 0; i < monsters.Length; i++)
        {
            int idx = DataManager.Instance.GetEnemyPrefabIdx(monsters[i]);
            enemiesIdx.Add(idx);
        }

        // 미로 내에 몹들을 생성한다.
        for (int i = 0; i < mapData.MaxEnemies; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so any pool entry can be
            // drawn.
            int randomIndex = enemiesIdx[Random.Range(0, enemiesIdx.Count)];  // 생성할 몹을 무작위하게 선택
            Coord coord = mineGenerator.GetRandomCoord();  // 생성 좌표를 무작위하게 선택

            NavMeshHit hit;
            // Maze cell coordinates are scaled by 3.2 to world units and snapped to the nearest
            // NavMesh point within 30 units; if no point is found, that enemy is skipped.
            if (NavMesh.SamplePosition(new Vector3(coord.x * 3.2f, 2f, coord.y * 3.2f), out hit, 30, NavMesh.AllAreas))
            {
                Enemy prefabEnemy = DataManager.Instance.enemyPrefabs[randomIndex];

                Instantiate(prefabEnemy, hit.position, Quaternion.identity, this.transform);
            }
        }

        // Set to the target count even when some spawns were skipped; from the next tick on, the
        // watcher shows the real child count.
        remainEnemies = mapData.MaxEnemies;
        HudManager.Instance.RefreshEnemy(remainEnemies);
        // Started by name, so it could also be stopped with StopCoroutine("ActivateEnemyWatcher").
        StartCoroutine("ActivateEnemyWatcher");
    }

    // 남은 적과 보스 상태를 감시하고 HUD를 갱신하는 함수
    private IEnumerator ActivateEnemyWatcher()
    {
        WaitForSeconds waits = new WaitForSeconds(0.1f);

        while (true)
        {
            // When children run out before the floor is cleared, the first branch either spawns
            // the boss or clears the floor. After a boss dies, isBossState is already true, so the
            // boss test fails and the floor clears. The next tick takes the second branch, because
            // isMapClear is now true, and resets isBossState. Later ticks only refresh the exit
            // distance.
            if (transform.childCount == 0 && !isMapClear)
            {
                // Example: bossChance 30 passes for rolls 0 to 30, which is 31 of the 100 possible
                // values.
                if (mapData.Boss.CompareTo("UNDEFINED") != 0 && !isBossState && bossChance >= Random.Range(0, 100))
                {
                    // 보스가 있는 맵이고 보스가 없으면 보스 출현 확률에 따른 보스 생성
                    HudManager.Instance.TurnOnBossExitHud();
                    RespawnBoss();
                    isBossState = true;
                }
                else
                {
                    // 보스가 없는 맵이면 맵 클리어
                    isMapClear = true;
                    HudManager.Instance.RefreshEnemy(0);
                    HudManager.Instance.TurnOnStageCleaHud(true);

                    FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage(DataManager.Instance.GetTranslation("MineEnemyKillComplete"));
                    SoundManager.Instance.EfxEnviroment(EnviromentClip.STAGE_CLEAR);

                    DataManager.Instance.UnlockNextFloor();
                    GameManager.Instance.ShowTranslationMessage("NextStageOpen");

                    // 맵 클리어시 보상
                    GetMineClearRewards();
                }
            }
            else if (transform.childCount == 0 && isBossState)
            {
                // 보스 퇴장
                HudManager.Instance.RefreshEnemy(0);
                HudManager.Instance.TurnOnStageCleaHud(true);
                isBossState = false;
            }
            else if (player != null)
            {
                // 미로 탈출문까지 거리 표시
                HudManager.Instance.RefreshExitDistance(Vector3.Distance(player.position, exitGate.transform.position));

                if (transform.childCount > 0)
                {
                    HudManager.Instance.RefreshEnemy(transform.childCount);
                    HudManager.Instance.RefreshEnemyLocation(GetClosestEnemyPosition());
                }
            }

            yield return waits;
        }
    }

    // 보스 궁극기 대여 가격
    public double RespawnBossPrice()
    {
        // Example: a boss at level 3 gives 300000.
        int level = DataManager.Instance.GetEnemyData(mapData.Boss).Level;
        return level * 100000d;
    }

    // 보스 생성
    public void RespawnBoss()
    {
        // Set before spawning, so if no NavMesh point is found and nothing spawns, the next empty
        // tick clears the floor instead of rolling again.
        isBossState = true;
        // Spending the boss appearance resets the player's accumulated bonus chance.
        DataManager.Instance.playerData.bossChance = 0;

        int bossIdx = DataManager.Instance.GetEnemyPrefabIdx(mapData.Boss);
        Coord coord = mineGenerator.GetRandomCoord();  // 생성 좌표를 무작위하게 선택

        NavMeshHit hit;
        if (NavMesh.SamplePosition(new Vector3(coord.x * 3.2f, 2f, coord.y * 3.2f), out hit, 30, NavMesh.AllAreas))
        {
            Enemy prefabBoss = DataManager.Instance.enemyPrefabs[bossIdx];
            
            Instantiate(prefabBoss, hit.position, Quaternion.identity, this.transform);
            FindObjectOfType<HeadUpMessage>().ShowHeadUpMessage(DataManager.Instance.GetTranslation("BossAppeared"));
        }
    }

    // 보스에게서 도망 - 보스를 대충 끝낸다.
    public void EscapeBoss()
    {
        // Only acts when exactly one child remains; the watcher then finds the floor empty and
        // runs the clear branch, rewards included.
        if (transform.childCount == 1)
        {
            GameObject boss = transform.GetChild(0).gameObject;
            Destroy(boss);
        }
    }

    private float GetClosestEnemyPosition()
    {
        // Sentinel distance; 0 is returned if there are no children or every enemy is at least
        // this far away.
        float distance = 100000f;

        for (int i = 0; i < transform.childCount; i++)
        {
            float enemyDistance = Vector3.Distance(player.position, transform.GetChild(i).transform.position);

            if (enemyDistance < distance)
            {
                distance = enemyDistance;
            }
        }

        if (distance != 100000f)
        {
            return distance;
        }

        return 0f;
    }

    // 공통 보상 시스템
    private void GetMineClearRewards()
    {
        // 층의 비율을 맺기
        int ratio = 1;

        // Gates not listed, and DIAMOND_MINE and GOLD_MINE, keep the default ratio of 1.
        switch (DataManager.Instance.playerData.mineType)
        {
            case Gate.CENTRAL_ASIA_MINE:
                ratio = 2; break;
            case Gate.EMPEROR_TOMB:
                ratio = 3; break;
            case Gate.SIBERIA:
                ratio = 4; break;
            case Gate.TAJ_MAHAL:
                ratio = 5; break;
            case Gate.EIFFEL_TOWER:
                ratio = 5; break;
            case Gate.OIL_FIELD:
                ratio = 8; break;
            case Gate.PYRAMID:
                ratio = 9; break;
            case Gate.DIAMOND_MINE:
                break;
            case Gate.GOLD_MINE:
                break;
            case Gate.STEEL_MINE:
                ratio = 6; break;
            case Gate.NUCLEAR_PLANT:
                ratio = 8; break;
            case Gate.SMART_COMPANY:
                ratio = 15; break;
            case Gate.CAR_FACTORY:
                ratio = 10; break;
            case Gate.NASA:
                ratio = 18; break;
            case Gate.VOLCANO_MT:
                ratio = 16; break;
            case Gate.INCAN:
                ratio = 17; break;
            case Gate.MARS_SECTOR_A_MINE:
                ratio = 20; break;
        }

        // Example: floor index 2 in SIBERIA gives 3 * 4 * 15 = 180 for the first value and 3 * 4 *
        // 2 = 24 for the second.
        GameManager.Instance.GainCoinExp((DataManager.Instance.playerData.currentFloor + 1) * ratio * 15, (DataManager.Instance.playerData.currentFloor + 1) * ratio * 2);
    }
}
