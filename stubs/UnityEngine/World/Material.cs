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

        public int maximumLOD { get; set; } = -1;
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

        public static void SetGlobalFloat(string name, float value) => _globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => _globals[id] = value;
        public static void SetGlobalInt(string name, int value) => _globals[PropertyToID(name)] = (float)value;
        public static void SetGlobalColor(string name, Color value) => _globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => _globals[id] = value;
        public static void SetGlobalVector(string name, Vector4 value) => _globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => _globals[id] = value;
        public static void SetGlobalTexture(string name, Texture value) => _globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => _globals[id] = value;
        public static void SetGlobalFloatArray(string name, float[] values) => _globals[PropertyToID(name)] = (float[])values.Clone();
        public static void SetGlobalFloatArray(int id, float[] values) => _globals[id] = (float[])values.Clone();
        public static void SetGlobalVectorArray(string name, Vector4[] values) => _globals[PropertyToID(name)] = (Vector4[])values.Clone();
        public static void SetGlobalVectorArray(int id, Vector4[] values) => _globals[id] = (Vector4[])values.Clone();

        public static float GetGlobalFloat(string name) => GetGlobalFloat(PropertyToID(name));
        public static float GetGlobalFloat(int id) => _globals.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public static Color GetGlobalColor(string name) => GetGlobalColor(PropertyToID(name));
        public static Color GetGlobalColor(int id) => _globals.TryGetValue(id, out var v) && v is Color c ? c : default;
        public static Vector4 GetGlobalVector(string name) => GetGlobalVector(PropertyToID(name));
        public static Vector4 GetGlobalVector(int id) => _globals.TryGetValue(id, out var v) && v is Vector4 c ? c : default;
        public static float[] GetGlobalFloatArray(string name) => _globals.TryGetValue(PropertyToID(name), out var v) && v is float[] a ? (float[])a.Clone() : null;
        public static Vector4[] GetGlobalVectorArray(string name) => _globals.TryGetValue(PropertyToID(name), out var v) && v is Vector4[] a ? (Vector4[])a.Clone() : null;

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
        /// <summary>-1 means the shader's own queue (geometry, 2000).</summary>
        public int renderQueue { get => _renderQueue < 0 ? 2000 : _renderQueue; set => _renderQueue = value; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public string[] shaderKeywords { get { var a = new string[_keywords.Count]; _keywords.CopyTo(a); return a; } set { _keywords.Clear(); foreach (var k in value) _keywords.Add(k); } }

        T Get<T>(int id, T fallback) => _values.TryGetValue(id, out var v) && v is T t ? t : fallback;
        static int Id(string name) => Shader.PropertyToID(name);

        public bool HasProperty(string name) => _values.ContainsKey(Id(name));
        public bool HasProperty(int id) => _values.ContainsKey(id);

        public void SetFloat(string name, float value) => _values[Id(name)] = value;
        public void SetFloat(int id, float value) => _values[id] = value;
        public float GetFloat(string name) => Get(Id(name), 0f);
        public float GetFloat(int id) => Get(id, 0f);
        public void SetInt(string name, int value) => _values[Id(name)] = (float)value;
        public void SetInt(int id, int value) => _values[id] = (float)value;
        public int GetInt(string name) => (int)Get(Id(name), 0f);
        public int GetInt(int id) => (int)Get(id, 0f);
        public void SetColor(string name, Color value) => _values[Id(name)] = value;
        public void SetColor(int id, Color value) => _values[id] = value;
        public Color GetColor(string name) => Get(Id(name), default(Color));
        public Color GetColor(int id) => Get(id, default(Color));
        public void SetVector(string name, Vector4 value) => _values[Id(name)] = value;
        public void SetVector(int id, Vector4 value) => _values[id] = value;
        public Vector4 GetVector(string name) => Get(Id(name), Vector4.zero);
        public Vector4 GetVector(int id) => Get(id, Vector4.zero);
        public void SetTexture(string name, Texture value) => _values[Id(name)] = value;
        public void SetTexture(int id, Texture value) => _values[id] = value;
        public Texture GetTexture(string name) => Get<Texture>(Id(name), null);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public void SetTextureScale(string name, Vector2 value) => _values[Id(name + "_ST.scale")] = value;
        public Vector2 GetTextureScale(string name) => Get(Id(name + "_ST.scale"), Vector2.one);
        public void SetTextureOffset(string name, Vector2 value) => _values[Id(name + "_ST.offset")] = value;
        public Vector2 GetTextureOffset(string name) => Get(Id(name + "_ST.offset"), Vector2.zero);

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var pair in mat._values) _values[pair.Key] = pair.Value;
            foreach (var k in mat._keywords) _keywords.Add(k);
        }
    }
}
