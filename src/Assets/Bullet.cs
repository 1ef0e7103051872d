/*
 * Moves a projectile forward each frame, optionally homing on a target. It damages the first
 * Enemy-tagged collider it enters and destroys itself on a hit or after three seconds. Damage
 * stays 0 until SetAttribute is called after spawning. Scatter bullets spawn homing child bullets
 * on a hit, and camera-following bullets report their launch and end to MissileCamera.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	[Header("Scatter Bullet")]
	public bool isScatter;
	public Bullet scatterBulletPrefab;

	[Header("Bullet Property")]
	public bool isCamFollowing;
	public float bulletVelocity;
	private int bulletDamage;

	private Transform targetLockon;

	private void Start() {
        Invoke("LastDestroyBullet", 3f);
    }

	public void SetAttribute(int damage, Transform target = null) {
		if(isCamFollowing) {
			FindObjectOfType<MissileCamera>().MissileLaunched(gameObject);
		}
		if(target) {
			targetLockon = target;
		}
		bulletDamage = damage;
	}

	private void Update() {
		if(targetLockon) {
			Quaternion targetRotation = Quaternion.LookRotation(targetLockon.position - transform.position);
			// Turns toward the target by a fraction of Time.deltaTime * 5 each frame instead of
			// snapping, so homing shots curve.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5f);
		}
		transform.Translate(Vector3.forward * Time.deltaTime * bulletVelocity);
	}

	private void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag.CompareTo("Enemy") == 0) {
			other.gameObject.GetComponent<Enemy>().TakeDamage(bulletDamage, transform.position);

			if(isCamFollowing) {
				// false reports a hit; LastDestroyBullet passes true when the three-second timer
				// ends the bullet.
				FindObjectOfType<MissileCamera>().MissileDestroyed(false);
			}
			if(isScatter) {
				ScatterShot();
			}

            Destroy(gameObject);
        }
	}

	private void LastDestroyBullet() {
		if(isCamFollowing) {
			FindObjectOfType<MissileCamera>().MissileDestroyed(true);
		}

        Destroy(gameObject);
    }

	private void ScatterShot() {
		Vector3 scatterOffset = transform.position;
		scatterOffset.y = scatterOffset.y + 3f;

		// Spawns one child bullet per collider on layer 9 within 15 units. Each child starts 3
		// units above the hit point with the same rotation and parent, homes on its collider and
		// carries the same damage.
		Collider[] scatterList = Physics.OverlapSphere(transform.position, 15f, 1 << 9);
		for(int i=0;i<scatterList.Length;i++) {
			Bullet scatterBullet = Instantiate(scatterBulletPrefab, scatterOffset, transform.rotation, transform.parent);
			scatterBullet.SetAttribute(bulletDamage, scatterList[i].gameObject.transform);
		}
	}
}
