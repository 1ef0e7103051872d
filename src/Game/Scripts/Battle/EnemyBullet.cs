/*
 * Moves an enemy shot forward at bulletVelocity units per second. Enemy.Attack spawns it facing
 * the target and then calls SetAttribute. It damages an object tagged Player and then vanishes. It
 * also vanishes on the Wall or Ground layers, or after 3 seconds.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    public float bulletVelocity; // 기본 속도 (몬스터 시트의 Velocity가 있으면 그 값).
    private int bulletDamage;


    void Start()
    {
        Invoke("LastDestroyBullet", 3f);
    }


    public void SetAttribute(int damage, float velocity)
    {
        bulletDamage = damage;
        // A velocity of zero or less keeps the inspector speed.
        if (velocity > 0f)
        {
            bulletVelocity = velocity;
        }
    }


    void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * bulletVelocity);
    }


    private void OnTriggerEnter(Collider other)
    {
        // 플레이어에 닿으면 피해를 주고, 벽 또는 지면에 닿으면 제거.
        if (other.gameObject.tag.CompareTo("Player") == 0)
        {
            GameManager.Instance.player.TakeDamage(bulletDamage, transform.position);
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Wall") || other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Destroy(gameObject);
        }
    }


    void LastDestroyBullet()
    {
        Destroy(gameObject);
    }
}
