/*
 * A companion object that drifts near its parent and regularly shoots bullets at nearby colliders.
 * Awake starts two coroutines that run for the object's lifetime. One picks a new random facing
 * and a new local target point every 2 seconds. The other fires one DragonBullet at each collider
 * on layer 9 within range, once every dragonData.rate seconds. Update eases the transform toward
 * whatever the floating coroutine last chose, and firing is skipped while dragonActivate is false
 * or GameManager.isPaused is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dragon : MonoBehaviour
{
      public DragonBullet bulletPrefabs;

      [Header("Floating Param")]
      private Quaternion targetRotation;
      const float turnSmoothing = 15f;
      private Vector3 targetPosition;
      private static List<Transform> listTarget = new List<Transform>(); //쏴줄 대상 객체들

      /// <summary>
      /// Flipped by ToggleActivate; while false the attack loop keeps ticking but fires nothing.
      /// </summary>
      public bool dragonActivate; //부스터 활성화 여부

      //위치 고정 관련 Refer

      private Vector3 velocity = Vector3.zero;
      private float smoothTime = 1.0f;
      /// <summary>
      /// Reset point used when the drifting target leaves its allowed box; it lies inside that box.
      /// </summary>
      Vector3 initPos = new Vector3(0.3f, 2.0f, 0.3f);



      void Awake()
      {
            dragonActivate = true;
            StartCoroutine("FloatingAroundPlayer");
            StartCoroutine("ActivateMissileAttacker");
      }

      void Update ()
      {
            // A lerp factor of 15*deltaTime closes most of the remaining angle within a fraction
            // of a second, so each new random yaw is reached well before the next one is picked.
            transform.rotation = Quaternion.Lerp(transform.rotation,targetRotation, turnSmoothing*Time.deltaTime);
            // Works in the parent's local space; SmoothDamp with a 1 second smoothing time keeps
            // the drift gradual, and velocity carries over between frames.
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, smoothTime);
      }

      IEnumerator ActivateMissileAttacker()
      {
            WaitForSeconds delayTime = new WaitForSeconds(0.05f);
            // The interval is read from dragonData once, when the coroutine starts, so a rate
            // changed later does not alter this loop.
            WaitForSeconds nextTime = new WaitForSeconds(DataManager.Instance.dragonData.rate);

            while(true)
            {
                  if(dragonActivate == true && GameManager.isPaused == false )
                  {
                        // Only colliders on layer 9 within dragonData.range are considered, and
                        // each one gets its own bullet, so three targets in range produce three
                        // bullets per tick.
                        Collider[] colliders = Physics.OverlapSphere(transform.position, DataManager.Instance.dragonData.range, 1<<9);
                        for (int i=0; i<colliders.Length; i++)
                        {
                              Fire(colliders[i].transform);
                        }
                  }

                  yield return nextTime;
            }
      }

      void Fire(Transform target)
      {
            if(target == null) return;

            // The bullet spawns at the dragon turned toward the target; SetAttribute then re-aims
            // it at a point one unit above the target.
            Quaternion targetRotation = Quaternion.LookRotation(target.position - transform.position);
            DragonBullet bullet = Instantiate(bulletPrefabs, transform.position, targetRotation);
            bullet.SetAttribute(DataManager.Instance.dragonData.power, target);
      }


      IEnumerator FloatingAroundPlayer()
      {
            WaitForSeconds nextTime = new WaitForSeconds(2f);

            while(true)
            {
                  targetRotation = Quaternion.Euler(0f, Random.Range(0,360),0f);
                  // Each step adds a random offset of length up to 0.3, so the target wanders;
                  // leaving x in [-0.6, 0.4], y in [1.4, 2.2] or z in [-0.6, 0.4] snaps it back to
                  // initPos. Example: from (0.3, 2, 0.3), an offset of +0.2 on x gives 0.5 > 0.4,
                  // so it resets.
                  targetPosition += Random.insideUnitSphere * 0.3f;

                  if(targetPosition.x < -0.6f || targetPosition.x > 0.4f)
                  {
                        targetPosition = initPos;
                  }

                  else if(targetPosition.y < 1.4f || targetPosition.y > 2.2f)
                  {
                        targetPosition = initPos;
                  }

                  else if(targetPosition.z < -0.6f || targetPosition.z > 0.4f)
                  {
                        targetPosition = initPos;
                  }

                  yield return nextTime;
            }
      }

      /// <summary>
      /// Returns the state after flipping.
      /// </summary>
      public bool ToggleActivate()
      {
            dragonActivate = !dragonActivate;

            return dragonActivate;
      }
}
