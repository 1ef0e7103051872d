/*
 * Flies a pet's projectile toward an aim point, turning a little each frame while moving forward,
 * and removes it when it touches an enemy or the ground, or three seconds after it starts. The
 * spawner passes damage and target through SetAttribute. Whenever the target reference is null,
 * Update asks Pet.MissileReroute for another one.
 */
using UnityEngine;

public class PetBullet : MonoBehaviour
{
    public float bulletVelocity;
    private int bulletDamage;
    private Transform targetLockon;
    private Vector3 targetPosition;
    private Vector3 middlePosition = new Vector3(0, .5f, 0f);

    void Start()
    {
        Invoke("LastDestroyBullet", 3f);
    }

    public void SetAttribute(int damage, Transform target = null)
    {
        targetLockon = target;
        if (targetLockon != null)
        {
            // The aim point is stored once, so the bullet steers at where the target stood when it
            // was assigned, not at where it moves afterwards.
            targetPosition = targetLockon.position + new Vector3(0, 1, 1); // 타겟의 몸통 향하도록.
        }
        bulletDamage = damage;
    }

    // Bullet - Look At Target 로테이션.
    void Update()
    {
        if (targetLockon == null) // 타겟이 없어지면서 다른 타겟으로 레루팅.
        {
            targetLockon = Pet.MissileReroute();
            if (targetLockon != null)
            {
                targetPosition = targetLockon.position + middlePosition;
            }
        }

        Quaternion targetRotation = Quaternion.LookRotation(targetPosition - transform.position);
        // A Slerp factor of deltaTime times 5 turns the bullet only part of the way each frame,
        // which bends its path instead of snapping it toward the target.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
        transform.Translate(Vector3.forward * Time.deltaTime * bulletVelocity);
    }


    private void OnTriggerEnter(Collider other)
    {
        // 적 또는 지면에 닿으면 제거.
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            other.gameObject.GetComponent<Enemy>().TakePetDamage(bulletDamage);
            Destroy(gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            Destroy(gameObject);
        }
    }

    void LastDestroyBullet()
    {
        Destroy(gameObject);
    }

}
