// Stand-in for Unity's UnityEngine.Physics: ray, sphere and box queries tested against the colliders' world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider _collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => _collider;
        /// <summary>The hit rigidbody's transform, else the collider's.</summary>
        public Transform transform => rigidbody != null ? rigidbody.transform : _collider != null ? _collider.transform : null;
        public Rigidbody rigidbody => _collider != null ? _collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null), out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        /// <summary>
        /// Hits come back sorted nearest first, here and in SphereCastAll, because Cast sorts them;
        /// Unity's RaycastAll and SphereCastAll return hits in no guaranteed order.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();

        // ---- SphereCast ----
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, null), out hitInfo);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, null).ToArray();

        // ---- Overlaps ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Candidates(layerMask, queryTriggerInteraction, null)
                .Where(c => (c.ClosestPointInternal(position) - position).sqrMagnitude <= radius * radius).ToArray();

        /// <summary>The query box is turned into its world axis-aligned bounds and tested against each collider's bounds.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Unity tests the oriented box against each collider's actual shape, but here both
            // sides are reduced to world axis-aligned bounds, so a rotated box or a non-box
            // collider can report overlaps Unity would not. For example, a cube with half extents
            // 1 turned 45 degrees about y grows to about 1.414 on x and z.
            Vector3 ext = RotatedExtents(halfExtents, orientation);
            Vector3 min = center - ext, max = center + ext;
            return Candidates(layerMask, queryTriggerInteraction, null).Where(c =>
            {
                var b = c.bounds;
                Vector3 bmin = b.min, bmax = b.max;
                return bmin.x <= max.x && bmax.x >= min.x && bmin.y <= max.y && bmax.y >= min.y && bmin.z <= max.z && bmax.z >= min.z;
            }).ToArray();
        }

        // ---- trigger messages ----
        static readonly HashSet<(int, int)> _touching = new HashSet<(int, int)>();

        /// <summary>Called by the engine loop after FixedUpdate: an enabled trigger collider whose bounds start to overlap
        /// another enabled collider sends OnTriggerEnter(other) to the scripts of both objects, when either has a
        /// Rigidbody, as in Unity.</summary>
        internal static void SimulateTriggers()
        {
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
            var touching = new HashSet<(int, int)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders)
                {
                    if (other.gameObject == trigger.gameObject || (trigger.attachedRigidbody == null && other.attachedRigidbody == null)) continue;
                    if (!trigger.bounds.Intersects(other.bounds)) continue;
                    var pair = (trigger.GetInstanceID(), other.GetInstanceID());
                    touching.Add(pair);
                    // Only OnTriggerEnter is sent, once when a pair begins touching. Unlike Unity,
                    // no OnTriggerStay follows while the bounds keep intersecting, no
                    // OnTriggerExit is sent when they part, and overlap is judged on bounds rather
                    // than collider shapes.
                    if (_touching.Contains(pair)) continue;
                    foreach (var script in trigger.GetComponents<MonoBehaviour>()) if (script.isActiveAndEnabled) Engine.CallMessage(script, "OnTriggerEnter", other);
                    foreach (var script in other.GetComponents<MonoBehaviour>()) if (script.isActiveAndEnabled) Engine.CallMessage(script, "OnTriggerEnter", trigger);
                }
            _touching.Clear();
            _touching.UnionWith(touching);
        }

        // ---- shared machinery ----
        internal static Vector3 RotatedExtents(Vector3 ext, Quaternion rotation)
        {
            Vector3 ax = rotation * new Vector3(ext.x, 0f, 0f), ay = rotation * new Vector3(0f, ext.y, 0f), az = rotation * new Vector3(0f, 0f, ext.z);
            return new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                               Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                               Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        /// <summary>Enabled colliders on active objects that pass the layer mask and the trigger rule.</summary>
        internal static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> skip)
        {
            bool hitTriggers = qti == QueryTriggerInteraction.Collide || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.isTrigger && !hitTriggers) continue;
                if (skip != null && skip(c)) continue;
                yield return c;
            }
        }

        /// <summary>Sweeps a sphere of the given radius (0 for a ray) and returns the hits nearest first.
        /// Colliders that already hold the start point are not hit, as in Unity.</summary>
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction qti, Func<Collider, bool> skip)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 dir = direction.normalized;
            foreach (var c in Candidates(layerMask, qti, skip))
            {
                if (!c.IntersectRay(origin, dir, radius, out float t, out Vector3 normal) || t > maxDistance) continue;
                hits.Add(new RaycastHit { _collider = c, distance = t, normal = normal, point = origin + dir * t - normal * radius });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        /// <summary>Ray against an axis-aligned box grown by radius; t is the entry distance, 0 or less means the start is inside.</summary>
        internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { t = 0f; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    normal = Vector3.zero;
                    normal[i] = d > 0 ? -1f : 1f;
                }
                tExit = Math.Min(tExit, far);
            }
            t = tEnter;
            return tEnter <= tExit && tEnter > 0f;
        }
    }
}
