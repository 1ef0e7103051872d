/*
 * Runs a drone that hovers near its parent and fires mining bullets at nearby minerals. Start
 * loads the drone's stats from DataManager and starts two coroutines. One picks a random hover
 * pose every two seconds, and Update eases the drone toward it. The other scans for minerals and
 * fires volleys through DroneFire; when ammo runs out, ReloadingAmmo takes over, refills and
 * restarts it. ammo, droneActivate and the target list are static, so every drone shares them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MinerDrone : MonoBehaviour {

    public MiningBullet bulletPrefab;
    WaitForSeconds waits;

    public static int ammo;
    public static bool droneActivate = false;

    Quaternion targetRotation;
    const float turnSmoothing = 15f;
    Vector3 velocity = Vector3.zero;
    float smoothTime = 1f;
    Vector3 targetPosition;
    Vector3 initPos = new Vector3(-0.2f, 2f, -0.2f);
    int maxFiring;
    bool isReloading;

    void Start()
    {
        droneActivate = true;
        isReloading = false;
        ammo = DataManager.Instance.minerDroneData.maxAmmo;
        maxFiring = DataManager.Instance.minerDroneData.maxMissile;
        listTarget.Clear();
        waits = new WaitForSeconds(DataManager.Instance.minerDroneData.fireRate);

        // StartCoroutine runs each routine up to its first yield at once, so both targets are set
        // before the first Update. They are started by name so they can be stopped by name.
        StartCoroutine("FloatingDroneAroundPlayer");
        StartCoroutine("ActivateDroneAutoShot");
    }

  
    void Update()
    {
        // The Lerp factor is a share of the remaining gap per frame: at 60 fps it is 15/60 = 0.25
        // of the angle each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnSmoothing * Time.deltaTime);
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref velocity, smoothTime);
    }

    // autonomous Floating behaviour of Drone around player
    // Drone rotates or translates with random timing
    IEnumerator FloatingDroneAroundPlayer()
    {
        WaitForSeconds nextDestTime = new WaitForSeconds(2);

        while (true)
        {
            targetRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            // Nudges the target by up to 0.3 units, and the checks below snap it to initPos
            // outside x,z -0.6..0.4 or y 1.7..2.4. The first pass starts from Vector3.zero, whose
            // y is below that band, so it resets at once.
            targetPosition += (Random.insideUnitSphere * 0.3f);


            if ((targetPosition.x < -0.6f || targetPosition.x > 0.4f) )
            {
                targetPosition = initPos;
            }
            else if ((targetPosition.y < 1.7f || targetPosition.y > 2.4f) )
            {
                targetPosition = initPos;
            }
            else if ((targetPosition.z < -0.6f || targetPosition.z > 0.4f) )

            {
                targetPosition = initPos;
            }
            yield return nextDestTime;
        }
    }


    IEnumerator ActivateDroneAutoShot()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        WaitForSeconds maxDelay = new WaitForSeconds(1);
        while(true)
        {
            if (droneActivate == true && GameManager.isPaused == false)
            {
                GetTargetMinerals();

                if(listTarget.Count > 0)
                {
                    // Shots go out 0.1 s apart at random picks from this scan, so one mineral can
                    // be hit more than once. The fire-rate wait comes after the whole volley.
                    for (int i = 0; i < maxFiring; ++i)
                    {
                        int targetIdx = UnityEngine.Random.Range(0, listTarget.Count);
                        DroneFire(listTarget[targetIdx]);
                        yield return delay;
                    }
                }

                yield return waits;
            }
            else
            {
                yield return maxDelay;
            }
        }
    }

    public void RefreshDrone()
    {
        ammo = DataManager.Instance.minerDroneData.maxAmmo;
        maxFiring = DataManager.Instance.minerDroneData.maxMissile;
        // A pending reload would itself start the shooter when it ends, so stopping it keeps the
        // restart below as the only running shooter.
        StopCoroutine("ReloadingAmmo");
        isReloading = false;
        StopCoroutine("ActivateDroneAutoShot");

        waits = new WaitForSeconds(DataManager.Instance.minerDroneData.fireRate);
        StartCoroutine("ActivateDroneAutoShot");
    }
   
    void GetTargetMinerals()
    {
        listTarget.Clear();

        Collider[] colliders = Physics.OverlapSphere(transform.position, 8, (1 << 10)); // Get Mineral Layer

        for(int i = 0; i < colliders.Length; ++i)
        {
            listTarget.Add(colliders[i].transform);
        }
    }

    void DroneFire(Transform target)
    {
        // Unity's == null also matches destroyed objects, so a mineral removed since the scan is
        // skipped without spending ammo.
        if (target == null)
            return;

        // Ammo is spent before the check. With maxAmmo 3, the calls at ammo 2, 1 and 0 fire, and
        // the fourth drops it to -1 and starts a reload with no shot.
        --ammo;

        if(ammo >= 0 && isReloading == false)
        {
            Quaternion aimRotation = Quaternion.LookRotation(target.position - transform.position);
            MiningBullet bullet = Instantiate(bulletPrefab, transform.position, aimRotation);
            bullet.SetAttribute(DataManager.Instance.minerDroneData.miningPower, target);
        }
        else
        {
            if(isReloading == false)
            {
                isReloading = true;
                // This runs inside ActivateDroneAutoShot, so the current volley ends here, and
                // ReloadingAmmo restarts it after reloadTime.
                StopCoroutine("ActivateDroneAutoShot");
                StartCoroutine("ReloadingAmmo");
            }
        }
    }

    IEnumerator ReloadingAmmo()
    {
        yield return new WaitForSeconds(DataManager.Instance.minerDroneData.reloadTime);
        ammo = DataManager.Instance.minerDroneData.maxAmmo;
        isReloading = false;
        StartCoroutine("ActivateDroneAutoShot");
    }

    public void ManualAmmoReloading()
    {
        // Stopping any running reload before starting one keeps a single timer, so reloadTime
        // counts from this call.
        isReloading = true;
        ammo = 0;
        StopCoroutine("ActivateDroneAutoShot");
        StopCoroutine("ReloadingAmmo");
        StartCoroutine("ReloadingAmmo");
    }
    public bool ToggleDroneActivate()
    {
        droneActivate = !droneActivate;

        return droneActivate;
    }

    public static Transform MissileReroute()
    {
        // Picks from the last scan made by any drone, or returns null when that scan found
        // nothing.
        if(listTarget.Count > 0)
        {
            return listTarget[UnityEngine.Random.Range(0, listTarget.Count)];
        }
        
        return null;
    }

    static List<Transform> listTarget = new List<Transform>();
}
