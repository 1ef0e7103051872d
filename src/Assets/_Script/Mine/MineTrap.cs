using UnityEngine;

public class MineTrap : MonoBehaviour
{
    public ParticleSystem explosionPrefab;  // 충돌 파티클 이펙트
    public int damage;  // 트랩의 데미지
    public float trapVelocity;  // 트랩 발사 속도
    private Transform holder;  // Mine(hierarchy)

    private void Awake()
    {
        // Explosion effects are parented under the MineGenerator's object, so one must exist in
        // the scene when the trap is created.
        holder = FindObjectOfType<MineGenerator>().transform;
        Destroy(this.gameObject, 10f); // 충돌이벤트가 없을 경우 10초 후에 자동으로 소멸 - 땅바닥에 떨어져도 10초 후에 소멸
    }

    // 트랩의 공격 방향을 지정하는 함수
    public void Aiming(Vector3 from, Vector3 to)
    {
        // The direction is not normalized, so the force grows with distance. A target twice as far
        // receives twice the push.
        Vector3 direction = to - from;
        // 방향 벡터에 trapVelocity를 곱해서 충분히 발사되도록 조정
        GetComponent<Rigidbody>().AddForce(direction * trapVelocity);
    }

    // 트랩의 충격 이벤트
    private void OnCollisionEnter(Collision collision)
    {
        // Collisions with anything other than layer 8 or the player leave the trap alive until the
        // 10-second timeout.
        if (collision.gameObject.layer == 8)
        {
            // 벽에 부딙치면 터진다.
            TrapExplosion();
            Destroy(this.gameObject);
        }
        else if (collision.gameObject.tag.CompareTo("Player") == 0)
        {
            // 플레이어에게 부딙치면 데미지를 준 다음에 터진다.
            GameManager.Instance.player.TakeDamage(damage, collision.gameObject.transform.position);
            TrapExplosion();
            Destroy(this.gameObject);
        }
    }

    // 트랩 충돌시 파티클 발생 후 터짐
    private void TrapExplosion()
    {
        // 충돌시 폭발 파티클 이펙트
        ParticleSystem explosion = Instantiate(explosionPrefab, transform.position, explosionPrefab.transform.rotation, holder);
        // The effect is removed after 1 second, whatever the particle system's own duration.
        Destroy(explosion.gameObject, 1f);
    }
}
