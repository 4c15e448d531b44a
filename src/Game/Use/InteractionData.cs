/*
 * Tracks the closest interactable and whether the Use X Axis virtual control is active while one
 * is available. Each Check pulls the closest interactable from InteractionTrigger and then
 * recomputes IsActive. The constructor's callback fires whenever either value actually changes,
 * and it receives the current IsActive.
 */
using Game.Character.PersonEquip;
using Game.Interaction;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.Singletons;
using System;
using UnityEngine;

namespace Game.Use
{
    [System.Serializable]
    public class InteractionData
    {
        public const string UseXAxis = "Use X Axis";
        private const string UseYAxis = "Use Y Axis";

        private bool _isActive = false;
        private InteractableModule _interactable;

        private VirtualAxis _virtualAxis;

        public InteractionData(Action<bool> onDataUpdated)
        {
            // A callback is required, since both setters invoke it directly whenever a value
            // changes.
            OnDataUpdated = onDataUpdated;
        }

        private event Action<bool> OnDataUpdated;

        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    OnDataUpdated(IsActive);
                }
            }
        }
        public InteractableModule Interactable
        {
            get { return _interactable; }
            private set
            {
                if (_interactable != value)
                {
                    _interactable = value;
                    // A change of interactable alone fires the callback too. During Check it
                    // receives the IsActive value from before it is recomputed.
                    OnDataUpdated(IsActive);
                }
            }
        }
        
        public VirtualAxis VirtualAxis
        {
            get
            {

                // The axis is looked up lazily, and the lookup is retried on each access while it
                // is still missing.
                if (_virtualAxis == null)
                {
                    _virtualAxis = CnInputManager.GetVirtualAxis(UseXAxis);
                }

                return _virtualAxis;
            }
        }

        private bool CheckIsActive()
        {
            // Active needs an existing, active axis and an interactable. Losing either makes it
            // false.
            return VirtualAxis != null && VirtualAxis.IsActive && Interactable != null;
        }

        public void Check()
        {
            // With no trigger instance, the previous interactable is kept.
            if(SingletonMono<InteractionTrigger>.HasInstance)
            {
                Interactable = SingletonMono<InteractionTrigger>.Instance.Closest;
            }
            IsActive = CheckIsActive();
        }
    }
}
