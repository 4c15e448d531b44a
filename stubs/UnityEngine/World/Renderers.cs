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
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;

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

        /// <summary>True while enabled on an active object whose bounds' center some enabled camera has in view.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 c = bounds.center;
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    Vector3 v = cam.WorldToViewportPoint(c);
                    if (v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane) return true;
                }
                return false;
            }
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

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => _vertices.Length;
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; bounds = new Bounds(Vector3.zero, Vector3.zero); }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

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

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
        /// <summary>Copies as many points as positionCount holds.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }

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
