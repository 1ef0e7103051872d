using UnityEngine;

public class MiningBullet : MonoBehaviour
{
    public float bulletVelocity;  // 미사일 비행 속도 - Drone 전용
    private int bulletDamage;  // 타격 데미지 - Drone 전용
    private Transform targetLockon;  // 미사일 유도체 - Drone 전용
    private Vector3 targetPosition;
    private Vector3 middlePosition = new Vector3(0f, 0.5f, 0f);

    private void Start()
    {
        // 3초 후에 미사일이 자동으로 사라지기
        Invoke("LastDestroyBullet", 3f);
    }

    // 미사일에 발사체와 공격력 & 유도체 설정 - 드론이 호출한다.
    public void SetAttribute(int damage, Transform target = null)
    {
        targetLockon = target;
        if (targetLockon != null)
            targetPosition = targetLockon.position + new Vector3(0, 1, 1);

        bulletDamage = damage;
    }

    void Update()
    {
        // 지정한 타격대상이 사라지면 주변에 타격대상을 스캔한 다음에 인계받는다.
        if (targetLockon == null)
        {
            // Runs every frame while there is no target. If none is found, the missile keeps
            // steering at the last targetPosition, which is the world origin if none was ever set.
            targetLockon = MinerDrone.MissileReroute();

            if(targetLockon != null)
                targetPosition = targetLockon.position + middlePosition;
        }
  
        // 회전을 보간해서 자연스럽게 타겟을 향해 접근
        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position);
        // The fraction is deltaTime × 5, about 0.08 per frame at 60 fps, so the turn rate depends
        // on the frame rate.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
        
        transform.Translate(Vector3.forward * Time.deltaTime * bulletVelocity);
    }

    // 장애물에 충돌하면 소멸
    private void OnTriggerEnter(Collider other)
    {
        // 광석 충돌한 경우 - 채굴
        if (other.gameObject.layer == LayerMask.NameToLayer("Mineral"))
        {
            // Objects on the Mineral layer must carry a Mineral component.
            other.gameObject.GetComponent<Mineral>().TakeDroneDamage(bulletDamage);
            Destroy(this.gameObject);
        }
        // 벽 충돌한 경우
        else if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // Layers other than Mineral and Ground pass through without destroying the missile.
            Destroy(this.gameObject);
        }
    }

    // N초 후에 스스로 소멸
    private void LastDestroyBullet()
    {
        Destroy(this.gameObject);
    }
}
