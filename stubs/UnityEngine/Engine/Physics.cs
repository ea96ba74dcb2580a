// Stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider, Rigidbody, Cloth,
// Physics, RaycastHit and LayerMask, with the members the game calls: nothing is simulated; Physics.Raycast
// tests the ray against the enabled box, sphere and capsule colliders of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m = new LayerMask();
            m.mask = intVal;
            return m;
        }

        // Not in Unity (its layer names come from the project settings): names a user layer.
        public static void SetLayerName(int layer, string name)
        {
            names[layer] = name;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    m |= 1 << layer;
                }
            }
            return m;
        }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider
        {
            get { return hitCollider; }
        }

        public Transform transform
        {
            get { return hitCollider == null ? null : hitCollider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return hitCollider == null ? null : hitCollider.attachedRigidbody; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float contactOffset = 0.01f;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// Colliders with no override of their own, MeshCollider among them, report a box of zero
        /// size at the transform position here; Unity reports the world-space box around the
        /// collider's shape.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 normal;
            if (!Intersect(ray, out t, out normal) || t > maxDistance)
            {
                return false;
            }
            hitInfo.hitCollider = this;
            hitInfo.distance = t;
            hitInfo.point = ray.origin + ray.direction * t;
            hitInfo.normal = normal;
            return true;
        }

        // Distance along the ray (a unit direction) to the collider's surface, and the surface normal there.
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            return false;
        }

        // A box of the given size around a local centre, in this collider's local space (so it turns and scales
        // with the transform); the ray's parameter is the same in both spaces.
        internal bool IntersectLocalBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformVector(ray.direction);
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] half = { Math.Abs(size.x) / 2f, Math.Abs(size.y) / 2f, Math.Abs(size.z) / 2f };
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < -half[i] || origin[i] > half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / dir[i];
                float t2 = (half[i] - origin[i]) / dir[i];
                float near = Math.Min(t1, t2);
                float far = Math.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    axis = i;
                    sign = dir[i] > 0 ? -1f : 1f;
                }
                tMax = Math.Min(tMax, far);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMax < 0f)
            {
                return false;
            }
            // A ray that starts inside the box counts as a hit at distance 0 facing back along the
            // ray; Unity's Physics.Raycast does not detect colliders that contain the ray's
            // origin.
            if (tMin < 0f)
            {
                distance = 0f;
                normal = -ray.direction;
                return true;
            }
            distance = tMin;
            Vector3 localNormal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            normal = transform.TransformDirection(localNormal);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            // Rotation is left out: the box keeps its axis-aligned scaled size when the transform
            // turns, whereas Unity's bounds enclose the rotated box.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); }
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectLocalBox(ray, center, size, out distance, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
            }
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            if (disc < 0f)
            {
                return false;
            }
            float root = (float)Math.Sqrt(disc);
            float t = -b - root;
            // As with boxes, an origin inside the sphere gives a hit at distance 0 here, where
            // Unity's Physics.Raycast reports none.
            if (t < 0f)
            {
                t = -b + root;
                if (t < 0f)
                {
                    return false;
                }
                distance = 0f;
                normal = -ray.direction;
                return true;
            }
            distance = t;
            normal = (ray.origin + ray.direction * t - c).normalized;
            return true;
        }
    }

    // Tested as the box around the capsule.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        Vector3 Size
        {
            get
            {
                float d = radius * 2f;
                float h = Math.Max(height, d);
                return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, Size)); }
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectLocalBox(ray, center, Size, out distance, out normal);
        }
    }

    // A mesh collider has no mesh here: rays pass through it.
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Position and rotation read and write the transform at once; Unity carries a Rigidbody's
        /// new pose into its transform at the next physics step.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(force, ForceMode.Force);
        }

        /// <summary>
        /// Only VelocityChange and Impulse change velocity here, and nothing moves the body by it;
        /// Force and Acceleration are ignored, while Unity applies all four modes at the physics
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
            else if (mode == ForceMode.Impulse && mass > 0f)
            {
                velocity += force / mass;
            }
        }

        /// <summary>
        /// Sleep and WakeUp do nothing here, since no body is simulated and none sleeps.
        /// </summary>
        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first;
        public SphereCollider second;

        public ClothSphereColliderPair(SphereCollider a)
        {
            first = a;
            second = null;
        }

        public ClothSphereColliderPair(SphereCollider a, SphereCollider b)
        {
            first = a;
            second = b;
        }
    }

    public class Cloth : Component
    {
        public bool enabled = true;
        public CapsuleCollider[] capsuleColliders = new CapsuleCollider[0];
        public ClothSphereColliderPair[] sphereColliders = new ClothSphereColliderPair[0];
        public float stretchingStiffness = 1f;
        public float bendingStiffness;
        public float damping;
        public bool useGravity = true;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return Raycast(new Ray(origin, direction));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        // Every hit, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide
                || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            Ray unit = new Ray(ray.origin, ray.direction.normalized);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers))
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(unit, out hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            // Unity gives RaycastAll hits in no set order; this sort is what makes Raycast return
            // the nearest hit.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
