// Stand-in for Unity's UnityEngine.SceneManagement: scenes by name from a registry the host fills (a scene is a
// method that creates its GameObjects); single and additive loads on the next frame, sceneLoaded, unload.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string Name;
        public bool IsLoaded;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData Data;
        internal Scene(SceneData data) { Data = data; }
        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.IsLoaded;
        public int handle => Data?.GetHashCode() ?? 0;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects() => Data?.Roots.Where(g => g).ToArray() ?? new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public override bool Equals(object o) => o is Scene s && s.Data == Data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> _registry = new List<KeyValuePair<string, Action>>();
        static readonly List<SceneData> _loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> _pending = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static SceneData _active;
        internal static readonly SceneData AssetScene = new SceneData { Name = "Assets" };
        internal static readonly SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Host side: a scene of the build, made by a method that creates its GameObjects.</summary>
        public static void Register(string name, Action build)
        {
            _registry.RemoveAll(p => p.Key == name);
            _registry.Add(new KeyValuePair<string, Action>(name, build));
        }
        internal static bool IsRegistered(string name) => _registry.Any(p => p.Key == name);
        internal static int IndexOf(string nameOrPath)
        {
            var name = System.IO.Path.GetFileNameWithoutExtension(nameOrPath ?? string.Empty);
            return _registry.FindIndex(p => p.Key == name);
        }
        public static int sceneCount => _loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(_loaded[index]);

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (_active == null || !_active.IsLoaded)
                {
                    _active = _loaded.FirstOrDefault();
                    if (_active == null) { _active = new SceneData { Name = "Untitled", IsLoaded = true }; _loaded.Add(_active); }
                }
                return _active;
            }
        }
        public static Scene GetActiveScene() => new Scene(ActiveSceneData);
        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.Name == name));
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.MoveToScene(scene.Data);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, false);
        /// <summary>
        /// An index outside the registry throws from the list indexer here, whereas Unity logs an
        /// error for an invalid build index and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(_registry[index].Key, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Queue(sceneName, LoadSceneMode.Additive, true);

        static AsyncOperation Queue(string name, LoadSceneMode mode, bool unload)
        {
            if (!unload && !IsRegistered(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { progress = 0.9f };
            _pending.Add((name, mode, op, unload));
            return op;
        }

        /// <summary>Runs at the start of each frame: performs the loads and unloads asked for since the last one.</summary>
        internal static void ProcessLoads()
        {
            var batch = _pending.Where(p => p.op.allowSceneActivation).ToArray();
            foreach (var p in batch)
            {
                _pending.Remove(p);
                if (p.unload) { var data = _loaded.FirstOrDefault(s => s.Name == p.name); if (data != null) Unload(data); }
                else LoadNow(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(SceneData data)
        {
            foreach (var go in data.Roots.ToArray()) Engine.DestroyNow(go);
            data.IsLoaded = false;
            _loaded.Remove(data);
            if (_active == data) _active = null;
            sceneUnloaded?.Invoke(new Scene(data));
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in _loaded.ToArray()) Unload(s);
            var data = new SceneData { Name = name, IsLoaded = true };
            _loaded.Add(data);
            // An additive load becomes active here when no scene is active or the active one is
            // the placeholder named Untitled; Unity leaves the active scene unchanged on an
            // additive load.
            if (mode == LoadSceneMode.Single || _active == null || _active.Name == "Untitled") _active = data;
            var build = _registry.First(p => p.Key == name).Value;
            var previous = Engine.BuildTarget;
            Engine.BuildTarget = data;
            try { Engine.Deferred(build); }
            finally { Engine.BuildTarget = previous; }
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        internal static void ResetScenes()
        {
            foreach (var s in _loaded.ToArray()) Unload(s);
            foreach (var go in DontDestroyScene.Roots.ToArray()) Engine.DestroyNow(go);
            _pending.Clear();
            _active = null;
        }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath) => SceneManager.IndexOf(scenePath);
    }
}
