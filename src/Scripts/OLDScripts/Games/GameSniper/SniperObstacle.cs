/*
 * Moves forward at the speed ActivateObstacle sets, is destroyed with a brief effect when mined,
 * and ends the minigame if it touches the Player-tagged object.
 */
using UnityEngine;

public class SniperObstacle : MonoBehaviour
{
    public Rigidbody rb;
    public GameObject bloodParticle;
    
    private bool isAlive;
    private float moveForce;

    void Start()
    {
        // Each obstacle removes itself 10 s after spawning, so obstacles that are never mined and
        // never reach the player do not pile up.
        Destroy(gameObject, 10f);
    }

    public void ActivateObstacle(float moveSpeed)
    {
        moveForce = moveSpeed;
        isAlive = true;
    }

    void Update()
    {
        if (isAlive)
        {
            transform.Translate(transform.forward * moveForce * Time.deltaTime);
        }
    }

    public void TakeDamage()
    {
        GameObject ef = Instantiate(bloodParticle, transform.position, bloodParticle.transform.rotation);
        Destroy(ef, 0.5f);

        isAlive = false;
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            isAlive = false;
            // Touching the player ends the game the same way a monster does, and also stops
            // further obstacle spawns.
            FindObjectOfType<GameSniper>().GameOver();
            FindObjectOfType<SniperManager>().isPlaying = false;

            FindObjectOfType<Sniper>().Death();

        }
    }
}
