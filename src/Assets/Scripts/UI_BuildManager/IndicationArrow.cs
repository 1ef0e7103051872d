/*
 * Spins its object about its local X axis at 100 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class IndicationArrow : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(Vector3.right * 100f * Time.deltaTime);
    }
}
