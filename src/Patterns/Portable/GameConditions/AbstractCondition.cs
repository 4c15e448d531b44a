/*
 * Base for trigger components, which raise OnCall with a payload or OnHitTransform with a
 * transform through the overridable protected wrap methods, and implement SetActive.
 */
using System;
using UnityEngine;

namespace Patterns.Portable.GameConditions
{
    public abstract class AbstractCondition : MonoBehaviour
    {
        public abstract void SetActive(bool state);
        
        [Header("Filters")]
        public LayerMask CollisionLayer = 1;
        public string Tag = string.Empty;

        public event Action<Transform> OnHitTransform;

        protected virtual void OnCallTransformWrap(Transform other)
        {
            OnHitTransform?.Invoke(other);
        }

        public virtual void ClearEvents()
        {
            // Drops every subscriber, including those added by other components, so they must
            // subscribe again.
            OnHitTransform = null;
            OnCall = null;
        }

        public virtual bool IsAnyEventActive => OnCall != null || OnHitTransform != null;
        
        public event Action<object> OnCall;

        protected virtual void OnCallWrap(object obj)
        {
            OnCall?.Invoke(obj);
        }
    }
}
