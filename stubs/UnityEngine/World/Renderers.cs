// Stand-in for Unity's Renderer family: they hold materials and points; nothing is drawn.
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
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];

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
    }
}
