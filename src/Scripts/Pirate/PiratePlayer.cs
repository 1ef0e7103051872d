/*
 * Moves the pirate on a NavMesh toward wherever the ground is clicked. Awake loads stats from
 * PlayerPrefs. Start takes over rotation, activates the following camera and locates the
 * EnemyHolder object. OnGroundClick picks a destination, starts the agent and shows a pointer
 * there. FixedUpdate then turns the pirate smoothly toward its desired velocity and halts the
 * agent once it is within stopping distance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Plain holder for the pirate's stats, which PiratePlayer fills from PlayerPrefs in Awake.
/// </summary>
public class PirateStat
{
    public int maxHp;
    public int hp;
    public int power;
    public int defence;
    public float speed;
    public float fireRate;
}

public class PiratePlayer : MonoBehaviour
{
    public NavMeshAgent agent;
    public GameObject cannonPrefab;

    private PirateStat stat = new PirateStat();

    const float turnSmoothing = 15f;
    const float turnSpeedThreshold = 0.5f;
    const float stopDistanceProportion = 0.1f;
    const float navMeshSampleDistance = 4f;

    private bool isAlive;
    private Vector3 destination;
    private PirateCamera followingCam;
    Enemy targetEnemy;
    private Transform enemyHolder;

    void Awake()
    {
        // Each stat falls back to 10 when its PlayerPrefs key is missing, and hp starts equal to
        // maxHp.
        stat.maxHp = PlayerPrefs.GetInt("PirateHp", 10);
        stat.hp = stat.maxHp;
        stat.power = PlayerPrefs.GetInt("PiratePower", 10);
        stat.defence = PlayerPrefs.GetInt("PirateDefence", 10);
        stat.speed = PlayerPrefs.GetFloat("PirateSpeed", 10);
        stat.fireRate = PlayerPrefs.GetFloat("PirateFireRate", 10);
    }

    void Start()
    {
        // The agent no longer turns the pirate itself. Heading does the turning instead, blending
        // toward the travel direction.
        agent.updateRotation = false;
        isAlive = true;

        
        followingCam = FindObjectOfType<PirateCamera>();
        followingCam.ActivatePlayerFollowingCam();
        // GameObject.Find returns null when no object is named EnemyHolder, and reading .transform
        // then throws.
        enemyHolder = GameObject.Find("EnemyHolder").transform;

        destination = transform.position;
        agent.enabled = true;

        StartGame();
    }

    void StartGame()
    {
    }

    void FixedUpdate()
    {
        if (agent.enabled)
        {
            // Returns early while a path is being computed, while the game is paused, or once the
            // pirate is dead.
            if (agent.pathPending || GameManager.isPaused || !isAlive)
                return;

            // Above 0.5 units/s of desired velocity, the pirate turns toward its travel. Otherwise
            // the agent is halted once it is within stopping distance.
            if (agent.desiredVelocity.magnitude > turnSpeedThreshold)
                Heading();
            else
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                    Stopping();
            }
        }
    }

    void Stopping()
    {
        if (!agent.isStopped)
            agent.isStopped = true;
    }

    void Heading()
    {
        Quaternion lookRotation = Quaternion.LookRotation(agent.desiredVelocity);
        // Inside FixedUpdate, Time.deltaTime is the fixed step: at 0.02 s, t is 0.3, closing 30%
        // of the remaining turn each step.
        transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, turnSmoothing * Time.deltaTime);
    }

    public void OnGroundClick(BaseEventData data)
    {
        if (!isAlive)
            return;

        PointerEventData pointerData = (PointerEventData)data;

        NavMeshHit navMeshHit;

        // Snaps the clicked point to the nearest NavMesh point within 4 units. If none is found,
        // the raw hit point is used.
        if (NavMesh.SamplePosition(pointerData.pointerCurrentRaycast.worldPosition, out navMeshHit, navMeshSampleDistance, NavMesh.AllAreas))
            destination = navMeshHit.position;
        else
            destination = pointerData.pointerCurrentRaycast.worldPosition;

        agent.SetDestination(destination);
        // isStopped is cleared here because Stopping sets it on arrival, and a stopped agent would
        // not follow the new path.
        agent.isStopped = false;

        // Pointer active
        DestinationPointer.ShowPointer(destination);
    }

    System.Collections.IEnumerator ActivatePirateCannon()
    {
        // Reuses one 0.1 s WaitForSeconds on every pass until isAlive becomes false.
        var waits = new WaitForSeconds(stopDistanceProportion);

        while (isAlive)
        {
            yield return waits;
        }
    }
}
