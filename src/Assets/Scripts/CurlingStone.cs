/*
 * Pressing Space puts the stone back at the world origin, clears its velocity and pushes it
 * forward with throwForce.
 */
using UnityEngine;

public class CurlingStone: MonoBehaviour
{
    private Rigidbody rb;   

    public float throwForce = 100.0f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            transform.position = Vector3.zero;
            rb.velocity = Vector3.zero;
            rb.AddForce(Vector3.forward * throwForce);            
        }
    }   
}
