/*
 * Drives one monster. Awake finds its sheet row from the prefab name with "(Clone)" removed, takes
 * its size from the BoxCollider, and picks a bullet prefab for gun types. Start records the patrol
 * centre and launches the ActivateEnemyAI coroutine, which attacks when the player is in range,
 * chases when provoked or within Detect, and otherwise patrols. Player hits go through TakeDamage
 * (defence, then a luck critical or a ±20% spread); pet hits go through TakePetDamage (defence
 * only). Both end in ApplyDamage, which calls Dead at zero HP to count the kill, grant rewards and
 * destroy the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    private const float thinkInterval = 0.1f; // 판단 주기.
    /// <summary>
    /// Compared with Random.Range(0, 100), so rolls 0-9 drop a potion.
    /// </summary>
    private const int potionDropPercent = 10; // 체력 물약 드랍 확률(%).

    public Sprite enemyImage; // 도감, 펫, 지옥 소환창의 몬스터 이미지.
    /// <summary>
    /// Also sets the default fire height and the sword hit point, both at half this height.
    /// </summary>
    public float enemyHeight; // 락온 표시 높이 (0이면 콜라이더 높이).
    /// <summary>
    /// Overwritten in Awake. Half of x is added to the attack range.
    /// </summary>
    public Vector3 boxSize; // 플레이어의 접근 거리 계산용 크기.
    public Animator animator;
    public GameObject hitParticle; // 피격 이펙트.
    public Transform firePoint; // 총알 발사 위치 (없으면 몸통 높이).

    private NavMeshAgent agent;
    private DataSheetEnemy.Param param; // 몬스터 파라미터 (시트의 한 줄).
    private string enemyAlias;
    private int hp;
    private bool isAlive;
    private bool isBoss;
    /// <summary>
    /// Set by any damage and never cleared in this class.
    /// </summary>
    private bool isProvoked; // 공격을 받으면 탐지 거리 밖에서도 추적.
    /// <summary>
    /// Counts down one per bullet and is refilled after the reload wait.
    /// </summary>
    private int remainAmmo;
    private EnemyBullet bulletPrefab;
    private Vector3 homePosition; // 순찰 중심.
    private Transform enemyHolder;
    private Player player;


    void Awake()
    {
        // 프리펩 이름으로 몬스터 데이터를 찾는다.
        string enemyName = gameObject.name.Replace("(Clone)", string.Empty).Trim();
        param = DataManager.Instance.GetEnemyData(enemyName);

        agent = GetComponent<NavMeshAgent>();
        enemyHolder = transform.parent;
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        // All three axes are scaled by localScale.x.
        boxSize = boxCollider.size * transform.localScale.x;
        if (enemyHeight <= 0f)
        {
            enemyHeight = boxCollider.size.y * transform.localScale.y;
        }
        if (!animator)
        {
            animator = GetComponentInChildren<Animator>();
        }

        hp = param.Hp;
        isAlive = true;
        isBoss = param.Boss != 0;
        remainAmmo = param.Ammo;
        enemyAlias = "Lv." + param.Level + " " + DataManager.Instance.GetTranslation(param.Name);

        // 총기형 몬스터는 시트의 Bullet 이름으로 총알 프리펩을 찾는다.
        if (param.Weapon.CompareTo("Melee") != 0 && param.Bullet.CompareTo("UNDEFINED") != 0)
        {
            // Needs both a non-Melee weapon and a defined bullet. Otherwise bulletPrefab stays
            // null and Attack deals melee damage directly.
            bulletPrefab = DataManager.Instance.GetEnemyBulletPrefab(param.Bullet);
        }
    }


    void Start()
    {
        homePosition = transform.position;
        player = GameManager.Instance.player;

        agent.speed = param.Move;
        // Started by name so that Dead can stop it with the matching string.
        StartCoroutine("ActivateEnemyAI");
    }


    // 순찰 - 플레이어 탐지 - 추적 - 공격.
    IEnumerator ActivateEnemyAI()
    {
        WaitForSeconds waits = new WaitForSeconds(thinkInterval);
        // Rate and Reload are read once here, so the waits keep the values the sheet had at start.
        WaitForSeconds attackWaits = new WaitForSeconds(param.Rate);
        WaitForSeconds reloadWaits = new WaitForSeconds(param.Reload);

        while (isAlive)
        {
            // While paused, with no player, or with the agent off, the loop only idles one tick.
            if (GameManager.isPaused || !player || !agent.enabled)
            {
                yield return waits;
                continue;
            }

            // Example: Range 2 with a box 1 wide gives 2 + 0.5 = 2.5.
            float attackRange = GetAttackRange();
            float distance = Vector3.Distance(transform.position, player.transform.position);

            if (distance <= attackRange)
            {
                // 사정거리 안: 멈춰서 공격.
                agent.isStopped = true;
                animator.SetFloat("Velocity", 0f);
                LookAtPlayer();
                Attack();

                // With Ammo 3, three shots are each followed by the Rate wait until the third
                // leaves remainAmmo at 0. That shot takes the Reload wait instead and refills.
                // With Ammo 0 there is never a reload.
                if (bulletPrefab && param.Ammo > 0 && remainAmmo <= 0)
                {
                    // 탄창을 다 쓰면 재장전.
                    yield return reloadWaits;
                    remainAmmo = param.Ammo;
                }
                else
                {
                    yield return attackWaits;
                }
                continue;
            }

            if (isProvoked || distance <= param.Detect)
            {
                // 플레이어 추적.
                agent.stoppingDistance = attackRange * 0.8f;
                agent.SetDestination(player.transform.position);
                agent.isStopped = false;
            }
            else if (!agent.hasPath || agent.remainingDistance <= agent.stoppingDistance)
            {
                Patrol();
            }

            animator.SetFloat("Velocity", agent.isStopped ? 0f : 1f);
            yield return waits;
        }
    }


    // 순찰 범위 안의 임의의 지점으로 이동.
    private void Patrol()
    {
        agent.isStopped = true;

        // With Patrol at 0 or below, the enemy never wanders. Otherwise each idle tick has a 20 in
        // 100 chance to pick a point, and it stays stopped the rest of the time.
        if (param.Patrol <= 0f || Random.Range(0, 100) >= 20)
        {
            return;
        }

        // Dropping y keeps the offset horizontal, within Patrol of home.
        Vector3 offset = Random.insideUnitSphere * param.Patrol;
        Vector3 patrolPoint = homePosition + new Vector3(offset.x, 0f, offset.z);

        NavMeshHit navmeshHit;
        // If no navmesh point lies within Patrol of the sample, the enemy stays stopped.
        if (NavMesh.SamplePosition(patrolPoint, out navmeshHit, param.Patrol, NavMesh.AllAreas))
        {
            agent.stoppingDistance = 0.1f;
            agent.SetDestination(navmeshHit.position);
            agent.isStopped = false;
        }
    }


    private float GetAttackRange()
    {
        return param.Range + boxSize.x * 0.5f;
    }


    private void LookAtPlayer()
    {
        Vector3 direction = player.transform.position - transform.position;
        direction.y = 0f;

        // Skips rotation when the player stands almost straight above, where the flat direction is
        // about zero.
        if (direction.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }


    // 근접 공격은 바로 피해를 주고, 총기형은 총알을 쏜다.
    private void Attack()
    {
        animator.SetTrigger("Attack");

        // Aims one unit above the player's position. Melee uses the same point as the hit
        // location.
        Vector3 targetPosition = player.transform.position + new Vector3(0f, 1f, 0f);

        if (bulletPrefab)
        {
            Vector3 firePosition = firePoint ? firePoint.position : transform.position + new Vector3(0f, enemyHeight * 0.5f, 0f);
            EnemyBullet bullet = Instantiate(bulletPrefab, firePosition, Quaternion.LookRotation(targetPosition - firePosition));
            bullet.SetAttribute(param.Power, param.Velocity);
            remainAmmo--;

            SoundManager.Instance.EfxEnemyWeapon(WeaponClip.GUN);
        }
        else
        {
            player.TakeDamage(param.Power, targetPosition);

            SoundManager.Instance.EfxEnemyWeapon(WeaponClip.SWORD);
        }
    }


    /// <summary>
    /// For Player w/Sword
    /// </summary>
    public void TakeDamage(int damage)
    {
        // Sword hits place the effect at half body height.
        TakeDamage(damage, transform.position + new Vector3(0f, enemyHeight * 0.5f, 0f));
    }


    /// <summary>
    /// For Player w/Gun (Bullet)
    /// </summary>
    public void TakeDamage(int damage, Vector3 location)
    {
        if (GameManager.isPaused || !isAlive)
        {
            return;
        }

        bool isCritical = false;
        int calcDamage = GetDefendedDamage(damage);

        // Critical and spread apply only when defence left more than 15% of the raw damage.
        // Example: 100 raw against Defence 30 leaves 70, which becomes 56-84, or 140-280 on a
        // critical.
        if (calcDamage > damage * 0.15f)
        {
            // The critical chance in percent is the player's tLuck.
            if (Random.Range(0, 100) < DataManager.Instance.playerData.tLuck)
            {
                calcDamage = (int)(calcDamage * Random.Range(2f, 4f));
                isCritical = true;
            }
            else
            {
                calcDamage = (int)(calcDamage * Random.Range(0.8f, 1.2f));
            }
        }

        if (hitParticle)
        {
            GameObject effect = Instantiate(hitParticle, location, Quaternion.identity);
            Destroy(effect, 0.5f);
        }

        ApplyDamage(calcDamage, isCritical, true);
    }


    /// <summary>
    /// For Pet, Dragon
    /// </summary>
    public void TakePetDamage(int damage)
    {
        if (GameManager.isPaused || !isAlive)
        {
            return;
        }

        // No critical, no spread, no hit effect and no HP bar update for pet damage.
        ApplyDamage(GetDefendedDamage(damage), false, false);
    }


    // 방어력만큼 줄인 피해. 방어력이 높아도 조금은 들어간다.
    private int GetDefendedDamage(int damage)
    {
        int calcDamage = damage - param.Defence;
        float takeableDamage = damage * 0.15f;

        // Example: 100 raw against Defence 90 leaves 10, below 15. A float roll between 1.5 and
        // 7.5 is cut to 1-7, and any result of 3 or less is replaced by 1 or 2, since the int
        // maximum is exclusive.
        if (calcDamage < takeableDamage)
        {
            calcDamage = (int)Random.Range(takeableDamage * 0.1f, takeableDamage * 0.5f);

            if (calcDamage <= 3)
            {
                calcDamage = Random.Range(1, 3);
            }
        }
        return calcDamage;
    }


    private void ApplyDamage(int damage, bool isCritical, bool isPlayerAttack)
    {
        // Every hit removes at least 1 HP.
        if (damage < 1)
        {
            damage = 1;
        }

        hp -= damage;
        isProvoked = true;

        if (hp < 0)
        {
            hp = 0;
        }

        DamageText damageText = GameManager.Instance.GetEnemyDamageText();
        // Random jitter of up to 0.5 units keeps stacked numbers from overlapping.
        Vector2 damagePosition = Camera.main.WorldToScreenPoint(transform.position + Random.insideUnitSphere * 0.5f);
        damageText.transform.position = damagePosition;
        damageText.SetDamage(damage, isCritical);

        if (isPlayerAttack)
        {
            HpBar.Instance.RefreshHpBar(true, enemyAlias, param.Hp, hp, 0);
        }

        if (hp <= 0)
        {
            Dead();
        }
    }


    private void Dead()
    {
        // Cleared first so later hits in the same frame return early.
        isAlive = false;
        StopCoroutine("ActivateEnemyAI");
        agent.isStopped = true;

        // 사냥 횟수 (도감, 펫 고용).
        PlayerPrefs.SetInt(param.Name, PlayerPrefs.GetInt(param.Name, 0) + 1);

        // 지옥 도전 모드는 스테이지 보상만 받는다.
        if (!GameManager.Instance.isChallengeMode)
        {
            // Rewards, potion and boss chest are skipped in challenge mode.
            GetRewards();

            if (Random.Range(0, 100) < potionDropPercent)
            {
                Transform dropHolder = enemyHolder ? enemyHolder.parent : null;
                GameManager.Instance.DropHealthPotion(dropHolder, transform.position);
            }

            if (isBoss)
            {
                GameManager.Instance.OpenBossChestPanel(param);
            }
        }

        Destroy(gameObject);
        if (enemyHolder)
        {
            // Destroy is deferred to the end of the frame, so this enemy still counts as a child,
            // hence the minus one.
            HudManager.Instance.RefreshEnemy(enemyHolder.childCount - 1);
        }
    }


    // Reward1~5: "아이템 수량 확률". 보스의 Reward3~5는 보스 상자에서 준다.
    private void GetRewards()
    {
        string[] rewards = { param.Reward1, param.Reward2, param.Reward3, param.Reward4, param.Reward5 };
        // Bosses roll only Reward1 and Reward2 here.
        int rewardCount = isBoss ? 2 : rewards.Length;

        double earnCoin = 0;
        // The random part adds 0 or 1, since the int maximum is exclusive.
        int earnExp = param.Level + DataManager.Instance.playerData.gemEnemyExp + Random.Range(0, 2); // add gem bonus

        for (int i = 0; i < rewardCount; i++)
        {
            if (rewards[i].CompareTo("UNDEFINED") == 0)
            {
                continue;
            }

            RewardItem rewardItem = Services.GetRewardItem(rewards[i]);
            // A chance of 30 succeeds on rolls 0-29.
            if (Random.Range(0, 100) >= rewardItem.chance)
            {
                continue;
            }

            if (rewardItem.itemName.CompareTo("Coin") == 0)
            {
                earnCoin += rewardItem.reward;
            }
            else if (rewardItem.itemName.CompareTo("Exp") == 0)
            {
                earnExp += rewardItem.reward;
            }
            else
            {
                int reward = rewardItem.reward;
                // Double mineral only affects item rewards, not coin or exp.
                if (HudManager.Instance.isDoubleMineralActivated)
                {
                    reward *= 2;
                }
                GameManager.Instance.GainItem(DataManager.Instance.GetItemData(rewardItem.itemName), reward);
            }
        }

        // Example: 100 coin with gemCoin 10 and gemCoinPercent 20 becomes 110, then 132, or 264
        // when doubled.
        if (earnCoin > 0)
        {
            earnCoin += DataManager.Instance.playerData.gemCoin; // add gem bonus
            earnCoin += (int)(earnCoin * DataManager.Instance.playerData.gemCoinPercent * 0.01f); // add gem bonus
            if (HudManager.Instance.isDoubleCoinActivated)
            {
                earnCoin *= 2;
            }
        }

        earnExp += (int)(earnExp * DataManager.Instance.playerData.gemEnemyExpPercent * 0.01f); // add gem bonus
        // Explorer 2 times Exp charming
        if (DataManager.Instance.playerData.characterType == PlayerType.EXPLORER && Random.Range(0, 10) <= 2)
        {
            earnExp *= 2;
        }
        if (HudManager.Instance.isDoubleExpActivated)
        {
            earnExp *= 2;
        }

        GameManager.Instance.GainCoinExp(earnCoin, earnExp);
    }
}
