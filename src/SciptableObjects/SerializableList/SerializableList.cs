using System.Collections.Generic;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace SciptableObjects.SerializableList
{
    /// <summary>
    /// A list kept in an asset; objects register themselves while they are enabled.
    /// </summary>
    public abstract class SerializableList<T> : ScriptableList<T> where T : class
    {
    }

    /// <summary>
    /// An asset list of components that can be searched by distance.
    /// </summary>
    public abstract class ComponentList<T> : SerializableList<T> where T : Component
    {
        /// <summary>
        /// Every listed live component within radius of the center, the center's own included.
        /// </summary>
        public List<T> GetEnvironment(Transform center, float radius)
        {
            var result = new List<T>();
            if (center == null)
            {
                return result;
            }
            var position = center.position;
            float sqrRadius = radius * radius;
            foreach (var item in _modules)
            {
                if (item != null && (item.transform.position - position).sqrMagnitude <= sqrRadius)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the component lies within radius of the position, listed or not (a use picked
        /// from an object's several uses is a module its manager keeps out of the list).
        /// </summary>
        public bool IsNear(T item, Vector3 position, float radius)
        {
            return item != null && (item.transform.position - position).sqrMagnitude <= radius * radius;
        }
    }
}
