using System;
using UnityEngine;

namespace SciptableObjects.ScriptableEvents
{
    /// <summary>
    /// An event kept in an asset, so components that share the asset talk without references to
    /// each other.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Events/ScriptableEvent")]
    public class ScriptableEvent : ScriptableObject
    {
        public event Action OnExecute;

        public void Execute()
        {
            OnExecute?.Invoke();
        }
    }

    /// <summary>
    /// An asset event that carries a value.
    /// </summary>
    public abstract class ScriptableEvent<T> : ScriptableObject
    {
        public event Action<T> OnExecute;

        public void Execute(T value)
        {
            OnExecute?.Invoke(value);
        }
    }
}
