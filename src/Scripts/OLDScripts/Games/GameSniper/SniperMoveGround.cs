/*
 * Scrolls the object along its local left axis at scrollSpeed units per second.
 */
using UnityEngine;

public class SniperMoveGround : MonoBehaviour
{
    public float scrollSpeed = 7f;

    void Update()
    {
        transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime);
    }
}
