/*
 * Keeps an animated arrow pinned to the position set through the static ShowArrow, which also
 * fires the Shown trigger, and spins it about its x-axis at 100 degrees per second.
 */
using UnityEngine;

public class ArrowRotator : MonoBehaviour
{
    private static Vector3 location;
    private static Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public static void ShowArrow(Vector3 newPosition)
    {
        location = newPosition;
        anim.SetTrigger("Shown");
    }

    private void FixedUpdate()
    {
        transform.position = location;
        transform.Rotate(Vector3.right * 100f * Time.deltaTime);
    }
}
