// Stand-in for Unity's UnityEngine.Object: names, instance ids, cloning, destruction and the "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;
        string _name;

        public virtual string name { get => _name ?? GetType().Name; set => _name = value; }
        public int GetInstanceID() => _id;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !this);
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t <= 0f) Engine.QueueDestroy(obj);
            else Engine.DelayedDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        /// <summary>
        /// A child object's root is moved here, while Unity works only on root objects and only
        /// logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy) continue;
                // For Object itself, or any type a GameObject is, only GameObjects are returned
                // and their components are skipped, while Unity's search by Object also returns
                // components.
                if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
                foreach (var c in go.ComponentList)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
