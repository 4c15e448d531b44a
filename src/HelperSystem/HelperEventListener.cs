using System;
using System.Collections.Generic;
using Game.Character;
using Game.UI;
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

        /// <summary>
        /// The game's own events: the HUD shown by the game canvas, crouching, and the player's level ups.
        /// </summary>
        private void Awake()
        {
            AddProbe(HelperEventType.InterfaceHudOpen, () => GameUIManager.HasInstance &&
                GameUIManager.Instance.GetController<GameCanvasUIController>() is GameCanvasUIController canvas &&
                canvas.gameObject.activeInHierarchy && canvas.Hud && canvas.Hud.activeInHierarchy);
            AddProbe(HelperEventType.Crouch, () => InputData.IsCrouch);
        }

        private void OnEnable()
        {
            PlayerLevelManager.OnLevelUp += OnLevelUp;
        }

        private void OnDisable()
        {
            PlayerLevelManager.OnLevelUp -= OnLevelUp;
        }

        private void OnLevelUp(float level)
        {
            AddEvent(HelperEventType.PlayerLevelUp);
            if (level >= 3) AddEvent(HelperEventType.LevelUp3);
            if (level >= 5) AddEvent(HelperEventType.LevelUp5);
        }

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
