// Stand-in for UnityEngine.AI: an agent walks straight to its destination at its speed; every point is on the mesh.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Gives back the point it was given, and true, whatever maxDistance and areaMask are,
        /// unlike Unity, which snaps to the nearest mesh point or returns false.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshSurface : Behaviour
    {
        public void BuildNavMesh()
        {
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool updateRotation = true;
        public bool isStopped;
        [NonSerialized] bool hasDestination;
        [NonSerialized] Vector3 target;

        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return hasDestination; }
        }

        public Vector3 destination
        {
            get { return target; }
            set { SetDestination(value); }
        }

        // Within a hair of the destination, where the way there has no direction, the agent has arrived.
        public float remainingDistance
        {
            get
            {
                float distance = hasDestination ? Vector3.Distance(transform.position, target) : 0f;
                return distance > 1e-5f ? distance : 0f;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasDestination || isStopped || remainingDistance <= stoppingDistance)
                {
                    return Vector3.zero;
                }
                return (target - transform.position).normalized * speed;
            }
        }

        public bool SetDestination(Vector3 destination)
        {
            target = destination;
            hasDestination = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        public void ResetPath()
        {
            hasDestination = false;
        }

        void Update()
        {
            Vector3 velocity = desiredVelocity;
            if (velocity == Vector3.zero)
            {
                return;
            }
            // The agent reaches full speed at once and turns at once below, unlike Unity's, which
            // accelerates and turns at its angularSpeed.
            float step = Math.Min(speed * Time.deltaTime, remainingDistance - stoppingDistance);
            transform.position = step < remainingDistance - stoppingDistance ? transform.position + velocity.normalized * step : target - velocity.normalized * stoppingDistance;
            if (updateRotation)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(velocity.x, 0f, velocity.z));
            }
        }
    }
}
