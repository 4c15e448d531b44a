// Stand-in for Unity's UnityEngine.Resources and TextAsset: objects the host registered in code, and text
// files under the Resources folder beside the host's binary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        public TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<Object>> _registered = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host side: makes an asset (a prefab built in code, a ScriptableObject...) loadable at a path.</summary>
        public static void Register(string path, Func<Object> create) { _registered[path] = create; _loaded.Remove(path); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue(path, out var cached) && cached && type.IsInstanceOfType(cached)) return cached;
            Object result = null;
            // Only a TextAsset is read from disk, so any other asset type must be registered or
            // Load returns null, while Unity loads every asset kind from a Resources folder.
            if (_registered.TryGetValue(path, out var create)) result = create();
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
                if (file != null) result = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (result != null && !type.IsInstanceOfType(result))
                result = result is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            if (result) _loaded[path] = result;
            return result;
        }
    }
}
