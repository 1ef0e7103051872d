/*
 * Marks a destination with a sprite that moves to the spot given to the static calls and spins
 * there each frame.
 */
using UnityEngine;

public class DestinationPointer : MonoBehaviour
{
    /// <summary>
    /// Static, so the static show and hide calls can reach it, but it is only set once Start has
    /// run.
    /// </summary>
    static SpriteRenderer sprite;
    static Vector3 location;
    static Color fadeOutColor;
    static Color fadeInColor;

	// Use this for initialization
	void Start ()
    {
        sprite = GetComponent<SpriteRenderer>();
        fadeInColor = Color.white;
        fadeOutColor = new Color(1f, 1f, 1f, 0);
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.position = location;
        transform.Rotate(Vector3.forward * 40 * Time.deltaTime);
	}

    public static void ShowPointer(Vector3 destination)
    {
        sprite.color = fadeInColor;
        // Lifts the marker 0.05 units on y.
        destination.y += 0.05f;
        location = destination;
    }

    public static void HidePointer()
    {
        sprite.color = fadeOutColor;
    }
}
