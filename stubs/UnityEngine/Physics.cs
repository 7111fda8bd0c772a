// Stand-in for the Unity engine: raycasts against box colliders, CharacterController and a NavMeshAgent on flat open ground.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool any = false;
            // Only enabled BoxColliders on active objects are tested, so a CharacterController or
            // any other Collider is never hit here, whereas Unity's raycast also hits those
            // collider shapes.
            foreach (var c in Engine.comps)
                if (c is BoxCollider b && b.enabled && b.gameObject.activeInHierarchy && (layerMask & (1 << b.gameObject.layer)) != 0
                    && b.Hit(ray, out float d, out Vector3 n) && d <= maxDistance && (!any || d < hitInfo.distance))
                {
                    any = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = b };
                }
            return any;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Slab test in the box's local space; a ray starting inside does not hit, as in Unity.
        internal bool Hit(Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0;
            normal = default;
            var t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = 0;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i), hi = Math.Abs(At(size, i)) * 0.5f;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < -hi || oi > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; sign = di > 0 ? -1 : 1; }
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            dist = tmin;
            normal = (t.rotation * (axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign))).normalized;
            return true;
        }
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public sealed class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updatePosition = true, updateRotation = true;
        [NonSerialized] Vector3 dest;
        [NonSerialized] bool has;

        public Vector3 destination { get => has ? dest : transform.position; set => SetDestination(value); }
        public Vector3 desiredVelocity
        {
            get
            {
                if (!has) return Vector3.zero;
                var to = dest - transform.position;
                return to.magnitude > stoppingDistance && to.magnitude > 1e-5f ? to.normalized * speed : Vector3.zero;
            }
        }

        /// <summary>
        /// Always stores the target and returns true, while Unity can return false when the
        /// destination request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            dest = target;
            has = true;
            return true;
        }
        /// <summary>
        /// Sets PathComplete and returns true for any target and ignores targetPosition, while
        /// Unity computes a real navmesh path and can report it as partial or invalid.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>
        /// Moves in a straight line toward the destination at the full speed each frame, with no
        /// acceleration, obstacle avoidance or turn rate as Unity's agent has.
        /// </summary>
        internal override void Tick()
        {
            var vel = desiredVelocity;
            if (vel == Vector3.zero || !updatePosition) return;
            var pos = transform.position;
            var to = dest - pos;
            float step = Math.Min(speed * Time.deltaTime, to.magnitude);
            transform.position = pos + to.normalized * step;
            var flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
