// Stand-in for Unity's UnityEngine.Collider family and ContactPoint: shapes with world bounds that Physics queries test.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody>() : null;

        /// <summary>World axis-aligned bounds of the shape, from the transform's position, rotation and scale.</summary>
        public Bounds bounds
        {
            get
            {
                if (transform == null) return new Bounds(Vector3.zero, Vector3.zero);
                LocalShape(out Vector3 center, out Vector3 halfSize);
                Vector3 scaled = Vector3.Scale(transform.lossyScale, halfSize);
                scaled = new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z));
                return new Bounds(transform.TransformPoint(center), Physics.RotatedExtents(scaled, transform.rotation) * 2f);
            }
        }

        /// <summary>Local center and half size of the shape's box before scale and rotation.</summary>
        internal virtual void LocalShape(out Vector3 center, out Vector3 halfSize) { center = Vector3.zero; halfSize = Vector3.zero; }

        internal virtual Vector3 ClosestPointInternal(Vector3 p) => bounds.ClosestPoint(p);

        internal virtual bool IntersectRay(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
        {
            var b = bounds;
            Vector3 grow = new Vector3(radius, radius, radius);
            return Physics.RayBox(origin, dir, b.min - grow, b.max + grow, out t, out normal);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalShape(out Vector3 c, out Vector3 half) { c = center; half = size * 0.5f; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        internal override void LocalShape(out Vector3 c, out Vector3 half)
        {
            c = center;
            half = new Vector3(radius, radius, radius);
            half[direction] = Math.Max(radius, height * 0.5f);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }
}
