/*
 * Follows the curling stone with a damped camera, using the camera's starting position as a fixed
 * offset from the stone.
 */
using UnityEngine;


public class CurlingStoneCam : MonoBehaviour
{
    public Transform curlingStone;

    const float smoothTime = 0.3f;
    
    private Vector3 originPosition;
    private Vector3 velocity = Vector3.zero;

    void Awake()
    {
        originPosition = transform.position;
    }

    void LateUpdate()
    {
       if(curlingStone)
        {
            Vector3 pos = curlingStone.position + originPosition;
            // SmoothDamp keeps its speed in velocity between frames.
            transform.position = Vector3.SmoothDamp(transform.position,pos,ref velocity,smoothTime);
        }
    }
}
