/*
 * Base for components that apply a visual effect from a value of type T.
 */
using UnityEngine;

namespace Game.Environment.Effector
{
    public abstract class AbstractVisualEffector<T> : MonoBehaviour
    {
        public abstract void ExecuteEffect(T data);
    }
}
