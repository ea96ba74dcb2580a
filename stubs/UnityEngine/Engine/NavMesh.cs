// Stand-in for Unity's UnityEngine.AI (NavMeshAgent, NavMeshObstacle, NavMesh, NavMeshHit, NavMeshPath), with the
// members the game calls: the whole world is walkable, and an agent walks in a straight line toward its
// destination at its speed each frame, so arrival checks (remainingDistance, velocity) work.
using System;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; }

        public Vector3[] corners
        {
            get { return (Vector3[])points.Clone(); }
        }

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = Math.Min(results.Length, points.Length);
            Array.Copy(points, results, n);
            return n;
        }

        public void ClearCorners()
        {
            points = new Vector3[0];
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the mesh: the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = sourcePosition;
            hit.normal = Vector3.up;
            hit.distance = 0f;
            hit.mask = areaMask;
            hit.hit = true;
            return true;
        }

        /// <summary>
        /// Always gives a two-corner straight line marked complete and returns true, unlike Unity,
        /// which searches the mesh and can return a partial or invalid path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.points = new Vector3[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>
        /// Always reports no obstruction, returning false with hit.hit left false and a zero
        /// normal, unlike Unity, which returns true when the line meets a mesh edge.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = targetPosition;
            hit.distance = Vector3.Distance(sourcePosition, targetPosition);
            return false;
        }

        /// <summary>
        /// Only the three built-in area names are known here; any other name gives -1, even one the
        /// project defines, which Unity would return the index for.
        /// </summary>
        public static int GetAreaFromName(string areaName)
        {
            return areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasTarget;
        Vector3 currentVelocity;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool autoBraking = true;
        public bool autoRepath = true;
        public bool autoTraverseOffMeshLink = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        public float radius = 0.5f;
        public float height = 2f;
        public float baseOffset;
        public int avoidancePriority = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public int areaMask = NavMesh.AllAreas;
        public int agentTypeID;
        public bool isStopped;

        internal override void ResetClone(GameObject copy)
        {
            base.ResetClone(copy);
            hasTarget = false;
            currentVelocity = Vector3.zero;
        }

        public Vector3 destination
        {
            get { return hasTarget ? target : (transform == null ? Vector3.zero : transform.position); }
            set { SetDestination(value); }
        }

        public bool hasPath
        {
            get { return hasTarget; }
        }

        public bool pathPending
        {
            // Always false because the path here is a straight line known at once, unlike Unity,
            // where it is true while a path is still being computed after SetDestination.
            get { return false; }
        }

        public bool isPathStale
        {
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return NavMeshPathStatus.PathComplete; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        public float remainingDistance
        {
            get { return hasTarget ? Vector3.Distance(transform.position, target) : 0f; }
        }

        public Vector3 velocity
        {
            get { return currentVelocity; }
            set { currentVelocity = value; }
        }

        public Vector3 desiredVelocity
        {
            get { return currentVelocity; }
        }

        public Vector3 nextPosition
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 steeringTarget
        {
            get { return destination; }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (hasTarget)
                {
                    NavMesh.CalculatePath(transform.position, target, areaMask, p);
                }
                return p;
            }
            set { SetPath(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasTarget = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.points.Length == 0)
            {
                return false;
            }
            return SetDestination(path.points[path.points.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public void ResetPath()
        {
            hasTarget = false;
            currentVelocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasTarget = false;
            currentVelocity = Vector3.zero;
            return true;
        }

        /// <summary>
        /// Adds the offset as it is, unlike Unity, which keeps the agent on the mesh.
        /// </summary>
        public void Move(Vector3 offset)
        {
            transform.position = transform.position + offset;
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Resume()
        {
            isStopped = false;
        }

        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            return NavMesh.SamplePosition(transform.position, out hit, maxDistance, areaMask);
        }

        // Called each frame by the frame loop while the agent is enabled and active.
        void Update()
        {
            if (!hasTarget || isStopped || !updatePosition)
            {
                currentVelocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = target - position;
            float distance = toTarget.magnitude;
            float stopAt = Math.Max(stoppingDistance, 0f);
            // The agent moves at full speed at once and turns instantly, unlike Unity, which uses
            // acceleration, angularSpeed and avoidance; autoBraking is ignored.
            float step = speed * Time.deltaTime;
            if (distance <= stopAt || distance < 1e-4f)
            {
                currentVelocity = Vector3.zero;
                return;
            }
            Vector3 direction = toTarget / distance;
            if (step >= distance - stopAt)
            {
                transform.position = stopAt > 0f ? target - direction * stopAt : target;
                currentVelocity = Vector3.zero;
            }
            else
            {
                transform.position = position + direction * step;
                currentVelocity = direction * speed;
            }
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(flat.normalized);
            }
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
        public bool carveOnlyStationary = true;
        public float carvingMoveThreshold = 0.1f;
        public float carvingTimeToStationary = 0.5f;
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Capsule;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity;
    }
}
