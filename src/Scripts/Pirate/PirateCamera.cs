/*
 * Follows the player with smooth damping, keeping the offset the camera had at scene start; until
 * activation it stays still.
 */
using UnityEngine;

public class PirateCamera : MonoBehaviour
{
    private const float smoothTime = 0.3f;

    private Vector3 originPosition;
    private Transform playerTransform;
    private Vector3 velocity = Vector3.zero;

    void Awake()
    {
        this.originPosition = transform.position;
    }

    /// <summary>
    /// Must be called before following starts; it snaps the camera straight to the offset position
    /// so damping begins at the target.
    /// </summary>
    public void ActivatePlayerFollowingCam()
    {
        playerTransform = FindObjectOfType<PiratePlayer>().transform;
        transform.position = playerTransform.position + originPosition;
    }

    void LateUpdate()
    {
        if (playerTransform == null)
            return;

        Vector3 targetPosition = playerTransform.position + originPosition;
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
    }
}
