using System;
using UnityEngine.Events;

namespace Services.GooglePlayService
{
    /// <summary>
    /// A UnityEvent with a bool argument that can be wired in the inspector.
    /// </summary>
    [Serializable]
    public class BoolUnityEvent : UnityEvent<bool>
    {
    }
}
