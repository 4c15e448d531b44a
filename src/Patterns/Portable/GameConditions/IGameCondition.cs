using System;
using UnityEngine;

namespace Patterns.Portable.GameConditions
{
    /// <summary>
    /// A trigger that reports hits to its listeners and can be switched on and off.
    /// </summary>
    public interface IGameCondition
    {
        event Action<object> OnCall;

        event Action<Transform> OnHitTransform;

        void ClearEvents();

        void SetActive(bool state);
    }
}
