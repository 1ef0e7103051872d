/*
 * A straight-flying projectile spawned by Dragon. SetAttribute aims it once at a point one unit
 * above its target and stores the damage, and Update then moves it forward. It is destroyed on
 * touching an Enemy- or Ground-layer trigger, when its target is destroyed, or after 3 seconds.
 */
using UnityEngine;

public class DragonBullet : MonoBehaviour
{
      public float bulletVelocity;

      private int bulletDamage;

      private Transform targetLockon;
      private Vector3 targetPosition;
      Vector3 middlePosition = new Vector3(0f,0.5f,0f);

      void Start()
      {
            // Lifetime cap: a bullet that hits nothing is still removed after 3 seconds.
            Invoke("LastDestroyBullet",3f);
      }

      public void SetAttribute(int damage, Transform target = null)
      {
            targetLockon = target;

            // The aim is fixed here and the bullet does not steer afterwards, so a target that
            // moves can be missed.
            targetPosition = targetLockon.position + new Vector3(0f,1f,0f);
            Quaternion lookRotation = Quaternion.LookRotation(targetPosition - this.transform.position);
            this.transform.rotation = lookRotation;

            bulletDamage = damage;
      }

      void Update ()
      {
            // A destroyed target compares equal to null in Unity, so the bullet disappears as soon
            // as its target is gone.
            if(targetLockon == null)
            {
                  if(gameObject)
                  {
                        Destroy(gameObject);
                  }
                  return;
            }

            
            // Translate defaults to local space, so this moves along the facing set in
            // SetAttribute at bulletVelocity units per second.
            transform.Translate(Vector3.forward * Time.deltaTime * bulletVelocity);
      }

      void OnTriggerEnter(Collider other)
      {
            // Damage is dealt only on Enemy-layer contact; colliders on layers other than Enemy
            // and Ground are passed through.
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
