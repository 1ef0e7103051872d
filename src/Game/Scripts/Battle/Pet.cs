using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floats beside the player and runs one looping skill coroutine chosen by the sheet's Skill
/// string. Any other Skill value leaves the pet with no skill.
/// </summary>
public class Pet : MonoBehaviour
{
    public PetBullet petBulletPrefabs; // 펫 공격 총알 프리펩.
    [HideInInspector] public string petName; // 펫(몬스터) 이름.
    [HideInInspector] public Sprite petImage; // 펫(몬스터) 이미지.

    private int skillPower; // 펫 스킬 파워.
    private DataSheetPet.Param param; // 펫 파라미터 구조체.

    [HeaderAttribute("Floating Param")]
    private Quaternion targetRotation;
    private const float turnSmoothing = 15f;

    private Vector3 targetPosition;
    [HeaderAttribute("Attributes")]
    private int petLevel = 1;

    private Vector3 velocity = Vector3.zero;
    float smoothTime = 1.0f;
    private Vector3 initPos = new Vector3(0.3f, 1f, -0.3f);


    void Awake()
    {
        // 펫(몬스터) 이름으로 이미지 세팅.
        petName = gameObject.name.Replace("(Clone)", string.Empty).Trim();
        // petName is the prefab name without "(Clone)", so the prefab, the sheet Name and the
        // enemy prefab name must match exactly.
        int enemyIdx = DataManager.Instance.GetEnemyPrefabIdx(petName);
        petImage = DataManager.Instance.enemyPrefabs[enemyIdx].GetComponent<Enemy>().enemyImage;

        StartCoroutine("FloatingPetAroundPlayer");

        // 펫(몬스터)의 스킬을 로드해서 스킬 사용.
        GetPetParam();
        // param is filled only by GetPetParam, so that call must run before these Skill checks.
        if (param.Skill.CompareTo("Attack") == 0)
        {
            StartCoroutine("ActivatePetAttacker");
        }
        else if (param.Skill.CompareTo("MissileAttack") == 0)
        {
            StartCoroutine("ActivatePetMissileAttacker");
        }
        else if (param.Skill.CompareTo("Heal") == 0)
        {
            StartCoroutine("ActivatePetHealer");
        }
    }


    void Update()
    {
        // The factor 15 × deltaTime is about 0.25 per frame at 60 fps, so turns settle within a
        // few frames.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSmoothing * Time.deltaTime);
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, smoothTime);
    }


    // 펫 힐러.
    IEnumerator ActivatePetHealer()
    {
        WaitForSeconds nextTime = new WaitForSeconds(param.Rate);
        while (true)
        {
            if (DataManager.Instance.playerData.hp < DataManager.Instance.playerData.tMaxHp)
            {
                GameManager.Instance.GainHp(skillPower);
                string message = skillPower.ToString() + DataManager.Instance.GetTranslation("HealByPet");
                GameManager.Instance.ShowMessage(message);

                GameManager.Instance.player.Heal();
            }
            yield return nextTime;
        }
    }


    // 펫 어택커.
    IEnumerator ActivatePetAttacker()
    {
        WaitForSeconds nextTime = new WaitForSeconds(param.Rate);
        while (true)
        {
            Enemy targetEnemy = GetTargetEnemy();
            if (targetEnemy)
            {
                // Every hit lands on the same nearest enemy, so Target multiplies the damage
                // rather than spreading it.
                for (int i = 0; i < param.Target; i++) // 타겟의 수만큼 공격.
                {
                    targetEnemy.TakePetDamage(skillPower);
                }
            }
            yield return nextTime;
        }
    }


    // 펫 미사일 어택커.
    IEnumerator ActivatePetMissileAttacker()
    {
        WaitForSeconds delayTime = new WaitForSeconds(0.05f);
        WaitForSeconds nextTime = new WaitForSeconds(param.Rate);
        while (true)
        {
            GetTargetEnemies();
            if (listTarget.Count > 0)
            {
                // Shots are 0.05 s apart and the list is not rescanned between them, so a cycle
                // lasts Target × 0.05 s + Rate. For example, 3 shots at Rate 2 take 2.15 s.
                for (int i = 0; i < param.Target; i++)
                {
                    int targetIdx = Random.Range(0, listTarget.Count);
                    // The random index may pick the same target twice. A destroyed entry makes
                    // PetFire return without firing.
                    PetFire(listTarget[targetIdx]);
                    yield return delayTime;
                }
            }
            yield return nextTime;
        }
    }


    // 펫 총알 출력;
    void PetFire(Transform target)
    {
        if (target == null) return;

        Quaternion bulletLookTarget = Quaternion.LookRotation(target.position - transform.position);
        PetBullet bullet = Instantiate(petBulletPrefabs, transform.position, bulletLookTarget);
        bullet.SetAttribute(skillPower, target);
    }


    // 펫 타겟 (범위 내 적 중 펫에 가장 가까운 오브젝트).
    Enemy GetTargetEnemy()
    {
        Enemy targetEnemy = null;
        float maxDistance = 100000f;
        Collider[] hitTargets = Physics.OverlapSphere(transform.position, param.Range, 1 << 9);
        for (int i = 0; i < hitTargets.Length; i++)
        {
            float distance = Mathf.Abs(Vector3.Distance(transform.position, hitTargets[i].transform.position));
            // Because of ">=", the later collider wins when two distances are equal.
            if (maxDistance >= distance)
            {
                maxDistance = distance;
                targetEnemy = hitTargets[i].gameObject.GetComponent<Enemy>();
            }
        }

        return targetEnemy;
    }


    // 펫 파라미터 세팅.
    void GetPetParam()
    {
        // A missing key defaults to level 1, the same default the pet panel uses.
        petLevel = PlayerPrefs.GetInt(petName + "Level", 1);
        int petCount = DataManager.Instance.sheetPet.sheets[0].list.Count;
        for (int i = 0; i < petCount; i++)
        {
            if (DataManager.Instance.sheetPet.sheets[0].list[i].Name.CompareTo(petName) == 0)
            {
                param = DataManager.Instance.sheetPet.sheets[0].list[i];
                // For example, level 3 with Increase 5 and Value 20 gives 35. This is computed
                // only once in Awake, so an upgrade takes effect only when the pet is recreated.
                skillPower = (petLevel * param.Increase) + param.Value;
                break;
            }
        }
    }


    // 플레이어 주변 random 위치
    IEnumerator FloatingPetAroundPlayer()
    {
        WaitForSeconds nextTime = new WaitForSeconds(2f);
        while (true)
        {
            targetRotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);
            // targetPosition starts at zero, so the first step fails the y range (0.6 to 1.4) and
            // snaps to initPos. Each 2 s step moves at most 0.3, and leaving the box x -0.6..0.4,
            // y 0.6..1.4, z -0.6..0.4 resets to initPos.
            targetPosition += Random.insideUnitSphere * 0.3f;
            if (targetPosition.x < -0.6f || targetPosition.x > 0.4f)
            {
                targetPosition = initPos;
            }
            else if (targetPosition.y < 0.6f || targetPosition.y > 1.4f)
            {
                targetPosition = initPos;
            }
            else if (targetPosition.z < -0.6f || targetPosition.z > 0.4f)
            {
                targetPosition = initPos;
            }
            yield return nextTime;
        }

    }


    #region MisslieAttacker
    /// <summary>
    /// This list is static, so it is shared by every Pet and every PetBullet. It holds the last
    /// scan and can contain transforms destroyed since.
    /// </summary>
    static List<Transform> listTarget = new List<Transform>();
    // 미사일 Reroute.
    public static Transform MissileReroute()
    {
        if (listTarget.Count > 0)
        {
            return listTarget[Random.Range(0, listTarget.Count)];
        }
        else
        {
            return null;
        }
    }
    // Reroute 및 타겟 리스트 출력.
    void GetTargetEnemies()
    {
        listTarget.Clear();
        Collider[] hitTargets = Physics.OverlapSphere(transform.position, param.Range, 1 << 9);
        for (int i = 0; i < hitTargets.Length; i++)
        {
            listTarget.Add(hitTargets[i].transform);
        }
    }
    #endregion
}
