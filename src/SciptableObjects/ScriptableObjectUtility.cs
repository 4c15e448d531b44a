using System.IO;
using UnityEngine;

namespace SciptableObjects
{
    /// <summary>
    /// Keeps a ScriptableObject made at run time (an editor tool's output): it is written as JSON
    /// to "Assets/&lt;type&gt;_&lt;name&gt;.json" under the persistent data path.
    /// </summary>
    public static class ScriptableObjectUtility
    {
        public const string Folder = "Assets";

        public static string SaveAsset<T>(T asset) where T : ScriptableObject
        {
            if (asset == null)
            {
                return null;
            }
            string folder = Path.Combine(Application.persistentDataPath, Folder);
            Directory.CreateDirectory(folder);
            string name = string.IsNullOrEmpty(asset.name) ? "New" : asset.name;
            string path = Path.Combine(folder, typeof(T).Name + "_" + name + ".json");
            File.WriteAllText(path, JsonUtility.ToJson(asset, true));
            Debug.Log("[ScriptableObjectUtility] Saved " + path);
            return path;
        }
    }
}
