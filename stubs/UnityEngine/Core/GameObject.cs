// Stand-in for Unity's UnityEngine.GameObject: components, activation, tags, layers, scenes and lookups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> _all = new List<GameObject>();
        internal readonly List<Component> ComponentList = new List<Component>();
        internal SceneData _scene;
        bool _activeSelf = true;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _scene = Engine.SceneForNewObjects();
            _scene.Roots.Add(this);
            _all.Add(this);
            var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform._gameObject = this;
            ComponentList.Add(_transform);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal static IEnumerable<GameObject> AllLive() => _all.ToArray().Where(g => !g._destroyed && g.scene.isLoaded);
        internal static void Forget(GameObject go) => _all.Remove(go);

        public Transform transform => _transform;
        /// <summary>
        /// Any string can be stored as the tag here, while Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer in this stub, while Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => new Scene(transform.root.gameObject._scene);
        public bool CompareTag(string t) => tag == t;

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        internal void MoveToScene(SceneData target)
        {
            var root = transform.root.gameObject;
            if (root != this) return;
            _scene.Roots.Remove(this);
            _scene = target;
            target.Roots.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(_transform)) return _transform;
                var replacement = (Transform)Activator.CreateInstance(type, true);
                replacement._gameObject = this;
                _transform.MoveStateTo(replacement);
                ComponentList[0] = replacement;
                _transform = replacement;
                return replacement;
            }
            // DisallowMultipleComponent is not checked, so a second copy of such a component is
            // added here, where Unity refuses it and returns null.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerializedDefaults(c);
            c._gameObject = this;
            ComponentList.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }
        internal void AddClonedComponent(Component c) { c._gameObject = this; ComponentList.Add(c); }
        internal void RemoveComponent(Component c) => ComponentList.Remove(c);

        static bool Live(Component c) => !c._destroyed;
        public T GetComponent<T>() { foreach (var c in ComponentList) if (c is T t && Live(c)) return t; return default; }
        public Component GetComponent(Type type) => ComponentList.FirstOrDefault(c => type.IsInstanceOfType(c) && Live(c));
        public T[] GetComponents<T>() => ComponentList.Where(Live).OfType<T>().ToArray();

        IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children.ToArray())
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive)) yield return go;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in AllLive().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllLive().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        /// <summary>
        /// No mesh is assigned to the MeshFilter, Plane and Quad get a BoxCollider where Unity
        /// gives them a MeshCollider, and a type name not found in this assembly is skipped
        /// silently.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Sphere ? "UnityEngine.SphereCollider" : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? "UnityEngine.CapsuleCollider" : "UnityEngine.BoxCollider";
            foreach (var typeName in new[] { "UnityEngine.MeshFilter", "UnityEngine.MeshRenderer", collider })
            {
                var t = typeof(GameObject).Assembly.GetType(typeName);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }
    }
}
