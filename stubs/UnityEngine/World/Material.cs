// Stand-in for Unity's UnityEngine.Material and Shader: materials store their properties and keywords,
// shaders are found by name, and global shader values are stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> _globals = new Dictionary<int, object>();
        static readonly HashSet<string> _globalKeywords = new HashSet<string>();
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        /// <summary>The shader of that name, made on first request: art is a blank placeholder here, so every name resolves.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!_byName.TryGetValue(name, out var s)) _byName[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out var id)) _ids[name] = id = _ids.Count + 1;
            return id;
        }
        public static void SetGlobalFloat(int id, float value) => _globals[id] = value;
        public static void SetGlobalColor(int id, Color value) => _globals[id] = value;
        /// <summary>
        /// Each call stores a copy of the whole array at its own length; Unity fixes a global
        /// array's size at its first set and truncates longer arrays set later.
        /// </summary>
        public static void SetGlobalFloatArray(string name, float[] values) => _globals[PropertyToID(name)] = (float[])values.Clone();
        public static void SetGlobalVectorArray(string name, Vector4[] values) => _globals[PropertyToID(name)] = (Vector4[])values.Clone();

        public static float GetGlobalFloat(string name) => GetGlobalFloat(PropertyToID(name));
        public static float GetGlobalFloat(int id) => _globals.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public static float[] GetGlobalFloatArray(string name) => _globals.TryGetValue(PropertyToID(name), out var v) && v is float[] a ? (float[])a.Clone() : null;

        public static void EnableKeyword(string keyword) => _globalKeywords.Add(keyword);
        public static void DisableKeyword(string keyword) => _globalKeywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => _globalKeywords.Contains(keyword);
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        readonly HashSet<string> _keywords = new HashSet<string>();
        int _renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _renderQueue = source._renderQueue;
            foreach (var pair in source._values) _values[pair.Key] = pair.Value;
            foreach (var k in source._keywords) _keywords.Add(k);
        }

        public Shader shader { get; set; }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        T Get<T>(int id, T fallback) => _values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        static int Id(string name) => Shader.PropertyToID(name);

        public void SetFloat(string name, float value) => _values[Id(name)] = value;
        public void SetColor(string name, Color value) => _values[Id(name)] = value;
        public void SetTextureScale(string name, Vector2 value) => _values[Id(name + "_ST.scale")] = value;
        public Vector2 GetTextureScale(string name) => Get(Id(name + "_ST.scale"), Vector2.one);

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }
}
