// Stand-in for the Unity player loop: lifecycle calls in Unity's order, the frame loop the host drives,
// coroutines and deferred destruction. Not a Unity API: the host and the other stand-ins call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's player loop, nothing runs until the host calls Frame, and each call is one
    /// whole frame with time moved by a fixed step; Awake and OnEnable are held while a Deferred
    /// build runs, and destruction waits for the frame's end.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Each frame passes this fixed step to Time.Advance whatever the wall clock does, where
        /// Unity's frame time follows real rendering.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static readonly List<Component> _pendingAwake = new List<Component>();
        static int _deferDepth;
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> _delayedDestroy = new List<KeyValuePair<float, Object>>();
        internal static SceneData BuildTarget;
        public static bool QuitRequested { get; internal set; }

        // ---- creation and lifecycle ----
        internal static SceneData SceneForNewObjects() => BuildTarget ?? SceneManager.ActiveSceneData;

        /// <summary>Runs build with Awake/OnEnable held back until it returns (a scene or prefab being assembled).</summary>
        public static void Deferred(Action build)
        {
            _deferDepth++;
            try { build(); }
            finally { if (--_deferDepth == 0) FlushAwake(); }
        }

        /// <summary>Builds an object outside every scene (a prefab asset): its scripts never run; Instantiate makes live copies.</summary>
        public static T CreateAsset<T>(Func<T> build)
        {
            var previous = BuildTarget;
            BuildTarget = SceneManager.AssetScene;
            try { return build(); }
            finally { BuildTarget = previous; }
        }

        static void FlushAwake()
        {
            while (_pendingAwake.Count > 0)
            {
                var batch = _pendingAwake.ToArray();
                _pendingAwake.Clear();
                foreach (var c in batch)
                    if (!c._destroyed && c.gameObject.activeInHierarchy && c.gameObject.scene.isLoaded) AwakeAndEnable(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.activeInHierarchy || !c.gameObject.scene.isLoaded) return;
            if (_deferDepth > 0) _pendingAwake.Add(c);
            else AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            if (!c._awoken)
            {
                c._awoken = true;
                CallMessage(c, "Awake");
            }
            if (!c._destroyed && (!(c is Behaviour b) || b.enabled) && !c._enableCalled && c.gameObject.activeInHierarchy)
            {
                c._enableCalled = true;
                CallMessage(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (!c._enableCalled) return;
            c._enableCalled = false;
            CallMessage(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy || !b.gameObject.scene.isLoaded || !b._awoken) return;
            if (b.enabled && !b._enableCalled) { b._enableCalled = true; CallMessage(b, "OnEnable"); }
            else if (!b.enabled) Disable(b);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go.scene.isLoaded) return;
            var objects = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject)
                .Where(g => g == go || g.activeSelf).ToArray();
            if (nowActive)
            {
                foreach (var g in objects)
                    if (g.activeInHierarchy)
                        foreach (var c in g.ComponentList.ToArray())
                            if (_deferDepth > 0 && !c._awoken) _pendingAwake.Add(c); else AwakeAndEnable(c);
            }
            else
            {
                foreach (var g in objects)
                    foreach (var c in g.ComponentList.ToArray())
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
            }
        }

        // ---- reflection messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsAbstract);
            return _methods[key] = m;
        }

        /// <summary>Calls a Unity message (Awake, Update, OnApplicationPause...) if the object declares it; true if it did.</summary>
        public static bool CallMessage(Object target, string name, object arg = null)
        {
            var m = arg != null ? FindMethod(target.GetType(), name, 1) ?? FindMethod(target.GetType(), name, 0) : FindMethod(target.GetType(), name, 0) ?? FindMethod(target.GetType(), name, 1);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) };
            try
            {
                var result = m.Invoke(target, args);
                // Any message that returns an enumerator on an active object starts a coroutine
                // here, Awake and OnEnable included, though Unity runs neither of those as one.
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }
        static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        // ---- frame loop ----
        /// <summary>Runs one frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Frame()
        {
            SceneManager.ProcessLoads();
            Time.Advance(FrameTime);
            Input.BeginFrame();
            var live = LiveComponents();
            foreach (var c in live)
                if (!c._started && IsRunning(c)) { c._started = true; CallMessage(c, "Start"); }
            // FixedUpdate runs exactly once per frame, whereas Unity runs it zero or more times a
            // frame to hold its fixed timestep.
            foreach (var c in LiveComponents()) if (c._started && IsRunning(c)) CallMessage(c, "FixedUpdate");
            Physics.SimulateTriggers();
            foreach (var c in LiveComponents()) if (c._started && IsRunning(c)) CallMessage(c, "Update");
            RunCoroutines(false);
            foreach (var c in LiveComponents()) if (c._started && IsRunning(c)) CallMessage(c, "LateUpdate");
            RunCoroutines(true);
            foreach (var pair in _delayedDestroy.Where(p => p.Key <= Time.time).ToArray()) { _delayedDestroy.Remove(pair); QueueDestroy(pair.Value); }
            FlushDestroy();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }
        public static void RunSeconds(float seconds) => RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)));

        static List<Component> LiveComponents() => GameObject.AllLive().Where(g => g.activeInHierarchy).SelectMany(g => g.ComponentList).Where(c => !c._destroyed).ToList();
        static bool IsRunning(Component c) => !c._destroyed && c._awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine(owner, routine, methodName);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in _coroutines.Where(c => c.Owner == owner && match(c)).ToArray()) { co.Done = true; _coroutines.Remove(co); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co.Done) { _coroutines.Remove(co); continue; }
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; _coroutines.Remove(co); continue; }
                if (co.WaitEndOfFrame != endOfFrame || !Ready(co)) continue;
                Step(co);
                if (co.Done) _coroutines.Remove(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.ResumeFrame) return false;
            switch (co.Waiting)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= co.WaitUntilTime;
                case WaitForSecondsRealtime r: return !r.keepWaiting;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            co.Waiting = null; co.WaitEndOfFrame = false;
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Done = true; return; }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { co.Done = true; return; }
                    continue;
                }
                var current = top.Current;
                co.ResumeFrame = Time.frameCount + 1;
                switch (current)
                {
                    case IEnumerator nested: co.Stack.Push(nested); continue;
                    case WaitForSeconds w: co.WaitUntilTime = Time.time + w.Seconds; co.ResumeFrame = Time.frameCount; break;
                    case WaitForEndOfFrame _: co.WaitEndOfFrame = true; co.ResumeFrame = Time.frameCount; break;
                    case Coroutine other when other.Done: continue;
                    case AsyncOperation op when op.isDone: continue;
                }
                co.Waiting = current;
                return;
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj) { if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj); }
        internal static void DelayedDestroy(Object obj, float time) => _delayedDestroy.Add(new KeyValuePair<float, Object>(time, obj));
        static void FlushDestroy()
        {
            while (_destroyQueue.Count > 0)
            {
                var batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.ComponentList.ToArray().Reverse()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
                else go._scene.Roots.Remove(go);
                go._destroyed = true;
                GameObject.Forget(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.RemoveComponent(c); }
            else { CallMessage(obj, "OnDisable"); CallMessage(obj, "OnDestroy"); obj._destroyed = true; }
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            Disable(c);
            if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            if (c._awoken) CallMessage(c, "OnDestroy");
            c._destroyed = true;
        }

        /// <summary>Sends OnApplicationQuit to every live script and stops the frame loop.</summary>
        public static void Quit()
        {
            foreach (var c in LiveComponents()) if (c is MonoBehaviour) CallMessage(c, "OnApplicationQuit");
            // Objects stay alive and get no OnDisable or OnDestroy, unlike Unity's shutdown; the
            // flag only stops RunFrames.
            QuitRequested = true;
        }

        /// <summary>Forgets all objects, scenes, coroutines and time: a fresh start (used between tests).</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllLive().Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            _coroutines.Clear(); _destroyQueue.Clear(); _delayedDestroy.Clear(); _pendingAwake.Clear();
            _deferDepth = 0; BuildTarget = null; QuitRequested = false;
            SceneManager.ResetScenes();
            Time.Reset();
            // Every reset seeds Random identically, so runs repeat, while a Unity player starts
            // from a different seed each launch.
            Random.InitState(12345);
            Input.Reset();
        }
    }
}
