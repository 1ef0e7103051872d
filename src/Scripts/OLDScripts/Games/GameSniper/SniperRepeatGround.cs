/*
 * Loops a ground tile by jumping it back along z once it has moved past one tile length.
 */
using UnityEngine;

public class SniperRepeatGround : MonoBehaviour
{
    private BoxCollider groundCollider;
    private float groundHorizontalLength;

    void Awake()
    {
        groundCollider = GetComponent<BoxCollider>();
        groundHorizontalLength = groundCollider.size.x;
    }

    void Update()
    {
        // Uses the collider's local size.x as the tile length: with a length of 20, crossing z 20
        // moves the tile to about z -20, two lengths back.
        if (transform.position.z > groundHorizontalLength)
        {
            RepositionBackground();
        }
    }

    void RepositionBackground()
    {
        Vector3 groundOffSet = new Vector3(0, 0, groundHorizontalLength * 2f);
        transform.position = transform.position - groundOffSet;
    }
}
