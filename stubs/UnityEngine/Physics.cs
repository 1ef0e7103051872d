// Stand-in for Unity's physics: box colliders as axis-aligned boxes, bodies moved by their velocity, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        internal virtual Vector3 HalfExtents
        {
            get { return Vector3.Scale(transform.lossyScale, new Vector3(0.5f, 0.5f, 0.5f)); }
        }

        internal virtual Vector3 Center
        {
            get { return transform.position; }
        }

        public Bounds bounds
        {
            get { return new Bounds { center = Center, extents = HalfExtents }; }
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        internal bool Overlaps(Vector3 center, Vector3 half)
        {
            Vector3 c = Center;
            Vector3 h = HalfExtents;
            return Math.Abs(c.x - center.x) <= h.x + half.x && Math.Abs(c.y - center.y) <= h.y + half.y && Math.Abs(c.z - center.z) <= h.z + half.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfExtents
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }

        internal override Vector3 Center
        {
            get { return transform.TransformPoint(center); }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Velocity changes at once, even on kinematic bodies. Unity applies added force at the
            // next physics step and ignores it on kinematic bodies.
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / mass * EngineLoop.FrameTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * EngineLoop.FrameTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public bool Contains(Vector3 point)
        {
            return Math.Abs(point.x - center.x) <= extents.x && Math.Abs(point.y - center.y) <= extents.y && Math.Abs(point.z - center.z) <= extents.z;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching.Clear();
        }

        static Collider[] Live(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var half = new Vector3(radius, radius, radius);
            return Live(layerMask).Where(c => c.Overlaps(position, half) && Vector3.Distance(Closest(c, position), position) <= radius).ToArray();
        }

        static Vector3 Closest(Collider c, Vector3 p)
        {
            Vector3 center = c.Center;
            Vector3 h = c.HalfExtents;
            return new Vector3(Mathf.Clamp(p.x, center.x - h.x, center.x + h.x), Mathf.Clamp(p.y, center.y - h.y, center.y + h.y), Mathf.Clamp(p.z, center.z - h.z, center.z + h.z));
        }

        // Sweeps the box along the direction in small steps and reports the first collider that it meets.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            Collider[] colliders = Live(layerMask);
            Vector3 dir = direction.normalized;
            // The sweep starts at distance 0, so a collider that already overlaps the box is
            // reported, while Unity's casts skip such colliders. Orientation is ignored, and point
            // is the box centre, not the contact point.
            for (float d = 0f; d <= maxDistance; d += 0.25f)
            {
                Vector3 p = center + dir * d;
                Collider hit = colliders.FirstOrDefault(c => c.Overlaps(p, halfExtents));
                if (hit != null)
                {
                    hitInfo = new RaycastHit { collider = hit, point = p, distance = d };
                    return true;
                }
            }
            hitInfo = new RaycastHit();
            return false;
        }

        // Moves bodies by their velocity, then raises OnTriggerEnter and OnCollisionEnter for pairs that begin to touch.
        internal static void Step(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                if (!body.isKinematic)
                {
                    // This stub adds no gravity, while Unity pulls a body down by default.
                    body.transform.position += body.velocity * dt;
                    body.velocity *= Math.Max(0f, 1f - body.drag * dt);
                }
            }
            if (bodies.Length == 0)
            {
                touching.Clear();
                return;
            }
            Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all.Where(c => c.GetComponentInParent<Rigidbody>() != null))
            {
                foreach (Collider b in all)
                {
                    if (a == b || a.gameObject == b.gameObject || !a.Overlaps(b.Center, b.HalfExtents))
                    {
                        continue;
                    }
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    if (!now.Add(pair) || touching.Contains(pair))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(pair.Item1, "OnTriggerEnter", pair.Item2);
                        Send(pair.Item2, "OnTriggerEnter", pair.Item1);
                    }
                    else
                    {
                        // Only the message is sent. Nothing pushes the bodies apart, as Unity
                        // would.
                        Send(pair.Item1, "OnCollisionEnter", new Collision { gameObject = pair.Item2.gameObject, collider = pair.Item2 });
                        Send(pair.Item2, "OnCollisionEnter", new Collision { gameObject = pair.Item1.gameObject, collider = pair.Item1 });
                    }
                }
            }
            touching = now;
        }

        static void Send(Collider target, string message, object argument)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (Component c in target.gameObject.components.ToArray())
            {
                // Disabled behaviours are skipped here, while Unity also sends trigger and
                // collision messages to disabled MonoBehaviours.
                if (c is Behaviour b && !b.enabled)
                {
                    continue;
                }
                EngineLoop.SendMessage(c, message, argument);
            }
        }
    }
}
