/*
 * Drives the sniper minigame. StartGame spawns one monster and starts a loop that spawns obstacles
 * every few seconds while isPlaying stays true. The sniper button kills the current monster if it
 * stands inside sniperArea, counts the kill and spawns a replacement. The mining button destroys
 * an obstacle inside miningArea. killMonsters is both the score and the upper bound on new spawn
 * speeds. isPlaying is cleared from outside when something touches the player.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SniperManager : MonoBehaviour
{
    public SniperMonster monsterPrefab;
    public SniperObstacle obstaclePrefab;
    public Transform monsterHolder;

    public BoxCollider sniperArea;
    public Animator sinperAnim;
    public BoxCollider miningArea;
    public Animator miningAnim;

    public GameObject sniperZone;
    public bool isPlaying;
    public int killMonsters;

    private float targetingSpeed;
    private SniperMonster targetMonster;
    private SniperObstacle targetObstacle;

    /// <summary>
    /// Moves sniperZone 0.1 units along z per step and reverses once it passes z 8 or drops below
    /// -3, so it can go one step past a bound before turning.
    /// </summary>
    IEnumerator SniperTargeting()
    {
        var moveDirection = Vector3.forward;

        while (isPlaying)
        {
            sniperZone.transform.Translate(moveDirection * targetingSpeed);

            if (sniperZone.transform.position.z > 8f)
            {
                moveDirection = Vector3.back;
            }
            else if (sniperZone.transform.position.z < -3f)
            {
                moveDirection = Vector3.forward;
            }
            // The wait length is Time.deltaTime as read when the wait is created, so each step
            // moves a fixed 0.1 units whatever the frame time.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    public void StartGame()
    {
        isPlaying = true;
        // targetingSpeed is the distance SniperTargeting moves sniperZone per step.
        targetingSpeed = 0.1f;
        killMonsters = 0;

        RespawnMonster();

        StartCoroutine("RespawnObstacle");
    }

    IEnumerator RespawnObstacle()
    {
        while (isPlaying)
        {
            // The int overload excludes 7, so obstacles arrive every 3, 4, 5 or 6 seconds.
            yield return new WaitForSeconds(Random.Range(3, 7));

            var moveSpeed = 3f + killMonsters;

            // Speed is drawn from 3 up to 3 + kills: with 0 kills it is exactly 3, and with 4
            // kills it is anywhere from 3 to 7.
            moveSpeed = Random.Range(3f, moveSpeed);

            // Obstacles spawn 22 units along -z from the prefab's own position, under
            // monsterHolder.
            Vector3 respawnPosition = obstaclePrefab.transform.position + new Vector3(0, 0, -22f);
            targetObstacle = Instantiate(obstaclePrefab, respawnPosition, obstaclePrefab.transform.rotation, monsterHolder);
            targetObstacle.ActivateObstacle(moveSpeed);
        }
    }

    void RespawnMonster()
    {
        var moveSpeed = 3f + killMonsters;

        moveSpeed = Random.Range(3f, moveSpeed);

        // Monsters spawn 20 units along -z from the prefab's position, using the same speed rule
        // as obstacles.
        Vector3 respawnPosition = monsterPrefab.transform.position + new Vector3(0, 0, -20f);
        targetMonster = Instantiate(monsterPrefab, respawnPosition, monsterPrefab.transform.rotation, monsterHolder);
        targetMonster.ActivateMonster(moveSpeed);
    }

    public void OnSinperButtonClick()
    {
        sinperAnim.SetTrigger("Blink");

        if (targetMonster)
        {
            // A hit needs the monster's pivot inside the world bounds of sniperArea. A miss still
            // plays the blink.
            if (sniperArea.bounds.Contains(targetMonster.transform.position))
            {
                targetMonster.TakeDamage();
                killMonsters++;
                
                // The dead monster is replaced at once, and later shots test only this new
                // targetMonster.
                RespawnMonster();
            }
        }
    }

    public void OnMiningButtonClick()
    {
        miningAnim.SetTrigger("Blink");

        // Any obstacle in reach, not only the newest: an earlier one may still be coming when the next spawns.
        targetObstacle = System.Array.Find(FindObjectsOfType<SniperObstacle>(), o => miningArea.bounds.Contains(o.transform.position));
        // If no obstacle is inside the area, Find yields null and only the blink plays.
        if (targetObstacle)
        {
            if (miningArea.bounds.Contains(targetObstacle.transform.position))
            {
                targetObstacle.TakeDamage();
            }
        }
    }
}
