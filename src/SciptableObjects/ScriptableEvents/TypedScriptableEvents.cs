/*
 * Asset-creatable events carrying int, float or bool values. ScriptableEventBool adds Invoke,
 * which only forwards to Execute, so OnExecute listeners get the same value.
 */
using UnityEngine;

namespace SciptableObjects.ScriptableEvents
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Events/IntScriptableEvent")]
    public class IntScriptableEvent : ScriptableEvent<int>
    {
    }

    [CreateAssetMenu(menuName = "ScriptableObjects/Events/FloatScriptableEvent")]
    public class FloatScriptableEvent : ScriptableEvent<float>
    {
    }

    [CreateAssetMenu(menuName = "ScriptableObjects/Events/ScriptableEventBool")]
    public class ScriptableEventBool : ScriptableEvent<bool>
    {
        public void Invoke(bool value)
        {
            Execute(value);
        }
    }
}
