// Stand-in for Unity's Instantiate: copies a GameObject with its components and children (serialized fields only,
// references into the copied hierarchy pointing at the copies), a Component's GameObject, or a ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> CoreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                Engine.CallMessage(copy, "Awake");
                Engine.CallMessage(copy, "OnEnable");
                return copy;
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object comes back as the original itself, where Unity's Instantiate
            // returns a new copy.
            if (sourceGo == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Engine.Deferred(() =>
            {
                clone = CopyHierarchy(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                if (clone.activeInHierarchy)
                    Engine.ActivationChanged(clone, true);
            });
            return original is Component c ? map[c] : clone;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, map);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.ComponentList.Where(c => !(c is Transform) && !c._destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                go.AddClonedComponent(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
                childCopy.transform.localScale = child.localScale;
                childCopy.SetActiveSilently(child.gameObject.activeSelf);
            }
            go.SetActiveSilently(source.activeSelf);
            return go;
        }

        /// <summary>What Unity's serializer does to a new script: serialized lists, arrays and plain serializable
        /// objects (UnityEvents among them) are never null.</summary>
        public static void FillSerializedDefaults(object target, int depth = 0)
        {
            // Filling stops four levels down, where Unity's serializer goes to a depth of ten.
            if (depth > 3) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.IsInitOnly || f.GetValue(target) != null || target.GetType().Assembly == typeof(Object).Assembly) continue;
                // Null strings stay null here, while Unity's serializer turns them into empty
                // strings.
                var t = f.FieldType;
                object value = null;
                if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                    && !t.ContainsGenericParameters && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(t, true);
                    FillSerializedDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized) continue;
                    bool stub = t.Assembly == typeof(Object).Assembly;
                    if (stub || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                if (!f.IsInitOnly || from.GetType().Assembly == typeof(Object).Assembly)
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Type) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly)
            {
                if (type.Assembly.FullName.StartsWith("System", StringComparison.Ordinal)) return value;
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
                foreach (var f in Fields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // Anything else, such as an instance of a class without the Serializable attribute, is
            // shared with the copy, while Unity gives such a field only what the new object's
            // constructor sets.
            return value;
        }
    }
}
