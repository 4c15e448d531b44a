// Stand-in for Unity's Renderer family, MeshFilter and Mesh: they hold materials, meshes and points and report bounds;
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        [NonSerialized] readonly HashSet<Material> _instanced = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                var copy = (Material[])_materials.Clone();
                copy[0] = value;
                _materials = copy;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        /// <summary>The first material, copied for this renderer on first access as Unity does.</summary>
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null || _instanced.Contains(m)) return m;
                var instance = Instanced(m);
                sharedMaterial = instance;
                return instance;
            }
            set { sharedMaterial = value; if (value != null) _instanced.Add(value); }
        }

        public Material[] materials
        {
            get
            {
                var copy = _materials.Select(m => m == null || _instanced.Contains(m) ? m : Instanced(m)).ToArray();
                _materials = copy;
                return (Material[])copy.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (var m in _materials) if (m != null) _instanced.Add(m);
            }
        }

        Material Instanced(Material m)
        {
            var instance = new Material(m) { name = m.name + " (Instance)" };
            _instanced.Add(instance);
            return instance;
        }

        public Bounds bounds => WorldBounds();

        /// <summary>World box of what is drawn: the mesh's box moved by the transform, or a point at it without a mesh.</summary>
        internal virtual Bounds WorldBounds()
        {
            var filter = GetComponent<MeshFilter>();
            var local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            Vector3 half = Vector3.Scale(transform.lossyScale, local.extents);
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return new Bounds(transform.TransformPoint(local.center), Physics.RotatedExtents(half, transform.rotation) * 2f);
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; bounds = new Bounds(Vector3.zero, Vector3.zero); }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public int positionCount
        {
            get => _positions.Length;
            set
            {
                var resized = new Vector3[Math.Max(0, value)];
                Array.Copy(_positions, resized, Math.Min(_positions.Length, resized.Length));
                _positions = resized;
            }
        }
        /// <summary>Copies as many points as positionCount holds.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));

        internal override Bounds WorldBounds()
        {
            if (_positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var points = _positions.Select(p => useWorldSpace ? p : transform.TransformPoint(p)).ToArray();
            var b = new Bounds(points[0], Vector3.zero);
            foreach (var p in points) b.Encapsulate(p);
            return b;
        }
    }
}
