// Stand-ins for Unity's cameras, renderers, animation, sound and particles: they keep their fields and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // A plain projection: the screen is 1920x1080 and shows the world straight from above, centred on the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(960f + d.x * 40f, 540f + d.z * 40f, d.y);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
    }

    // Records what the scripts set. A trigger for which the host lists animation events enters a looping state that calls
    // them once a second, as a looping clip's events do, until the next trigger.
    public class Animator : Behaviour
    {
        const float ClipLength = 1f;

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly List<string> triggers = new List<string>();
        [System.NonSerialized] string[] events;
        [System.NonSerialized] float nextEvent;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            EngineLoop.AnimationEvents.TryGetValue(name, out events);
            nextEvent = EngineLoop.now;
        }

        void LateUpdate()
        {
            if (events == null || EngineLoop.now < nextEvent - 1e-4f)
            {
                return;
            }
            nextEvent += ClipLength;
            foreach (string method in events)
            {
                gameObject.SendMessage(method);
            }
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
