using System;
using System.Collections.Generic;
using HelperSystem.Data;
using UnityEngine;

namespace HelperSystem
{
    /// <summary>
    /// Remembers which helper events were received. Events are added directly with AddEvent, or
    /// found each frame by probes: a probe that returns true adds its event.
    /// </summary>
    public class HelperEventListener : MonoBehaviour
    {
        private readonly HashSet<HelperEventType> _recieved = new HashSet<HelperEventType>();
        private readonly List<KeyValuePair<HelperEventType, Func<bool>>> _probes = new List<KeyValuePair<HelperEventType, Func<bool>>>();

        public event Action<HelperEventType> OnEventRecieved;

        public void AddEvent(HelperEventType eventType)
        {
            if (_recieved.Add(eventType))
            {
                OnEventRecieved?.Invoke(eventType);
            }
        }

        public bool IsRecieved(HelperEventType eventType)
        {
            return _recieved.Contains(eventType);
        }

        public void AddProbe(HelperEventType eventType, Func<bool> probe)
        {
            if (probe != null)
            {
                _probes.Add(new KeyValuePair<HelperEventType, Func<bool>>(eventType, probe));
            }
        }

        /// <summary>
        /// Runs the probes of the events not yet received.
        /// </summary>
        public void UpdateLoop()
        {
            for (int i = 0; i < _probes.Count; i++)
            {
                var probe = _probes[i];
                if (!_recieved.Contains(probe.Key) && probe.Value())
                {
                    AddEvent(probe.Key);
                }
            }
        }

        /// <summary>
        /// Forgets every received event.
        /// </summary>
        public void Clean()
        {
            _recieved.Clear();
        }
    }
}
