/*
 * Drives the ship in a lane-runner stage: it moves forward at runSpeed, shifts one unit left or
 * right on arrow keys, and restarts from the last reached road segment after hitting an obstacle
 * or falling. Reaching the Mars gate, or failing more than 30 times, opens the Mars mission, sets
 * Mars as the start scene and loads scene 2.
 */
using UnityEngine;

public class Spaceship : MonoBehaviour
{
    public Vector3[] roadPosition;
    public float runSpeed;

    private Rigidbody rb;

    public GameObject gameoverPanel;

    /// <summary>
    /// Gates all movement and input in Update; false while a game-over is pending or the panel
    /// waits for Accept.
    /// </summary>
    private bool isAlive;

    private float moveStep = 1;

    /// <summary>
    /// Index into roadPosition of the current checkpoint; it must stay below roadPosition.Length.
    /// </summary>
    public int roadAt = 0;
    int deathCounter = 0;

    void Start()
    {
        deathCounter = 0;

        // With the broken flag saved, isAlive stays at its default false, so the ship holds still
        // until Accept is pressed.
        if (PlayerPrefs.GetInt("SpaceShipBroken", 0) == 1)
        {
            gameoverPanel.SetActive(true);
        }
        else
        {
            isAlive = true;
            gameoverPanel.SetActive(false);
        }

        rb = GetComponent<Rigidbody>();
        SetPlayerInPosition(roadAt);
    }

    private void Update()
    {
        if (!isAlive)
            return;

        transform.Translate(Vector3.forward * runSpeed * Time.deltaTime);

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClick();
        }

        // A fall faster than 10 units per second downward counts as a crash.
        if (rb.velocity.y < -10f && isAlive)
        {
            GameOver();
        }
    }

    public void MoveLeft()
    {
        transform.Translate(Vector3.left * moveStep);
        // Rounding x snaps the ship to a whole-number lane so drift cannot build up: 1.4 moved
        // left becomes 0.4, then 0.
        transform.position = new Vector3(Mathf.Round(transform.position.x), transform.position.y, transform.position.z);
    }

    public void MoveRight()
    {
        transform.Translate(Vector3.right * moveStep);
        transform.position = new Vector3(Mathf.Round(transform.position.x), transform.position.y, transform.position.z);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Obstacle") && isAlive)
        {
            GameOver();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("MarsGate"))
        {
            isAlive = false;
            PlayerPrefs.SetInt("MissionToMarsGateOpen", 1);

            DataManager.Instance.playerData.startSceneName = Gate.MARS;
            DataManager.Instance.playerData.startScenePosition = Gate.KINGDOM;
            PlayerPrefs.SetInt("StartSceneName", (int)Gate.MARS);
            PlayerPrefs.SetInt("StartScenePosition", (int)Gate.KINGDOM);
            PlayerPrefs.Save();

            OnBackButtonClick();
        }
        else if (other.gameObject.CompareTag("Turnel"))
        {
            // Each tunnel advances the checkpoint, so later restarts begin at the new segment.
            roadAt++;
            SetPlayerInPosition(roadAt);
        }
    }

    private void GameOver()
    {
        deathCounter++;

        // deathCounter starts at 0 in Start, so the 31st crash in one visit ends the stage as if
        // the gate were reached.
        if (deathCounter > 30)
        {
            isAlive = false;
            PlayerPrefs.SetInt("MissionToMarsGateOpen", 1);

            DataManager.Instance.playerData.startSceneName = Gate.MARS;
            DataManager.Instance.playerData.startScenePosition = Gate.KINGDOM;
            PlayerPrefs.SetInt("StartSceneName", (int)Gate.MARS);
            PlayerPrefs.SetInt("StartScenePosition", (int)Gate.KINGDOM);
            PlayerPrefs.Save();

            OnBackButtonClick();
        }
        else
        {
            isAlive = false;
            // isAlive is cleared first so Update stops moving the ship during the 0.7 second
            // delay.
            Invoke("ReloadStage", 0.7f);
        }
    }

    void ReloadStage()
    {
        gameoverPanel.SetActive(true);
        SetPlayerInPosition(roadAt);
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }

    void SetPlayerInPosition(int roadAt)
    {
        transform.position = roadPosition[roadAt];
    }

    public void OnAcceptButtonClick()
    {
        gameoverPanel.SetActive(false);
        isAlive = true;
    }

    public void OnCancelButtonClick()
    {
        OnBackButtonClick();
    }

    public void OnBackButtonClick()
    {
        LoadingScreenManager.LoadScene(2);
    }
}
