/*
 * Connects the UseRadialX virtual axis to two callbacks. On drag or release, it passes the axis
 * local position as a Vector3. The axis is found and subscribed lazily on the first VirtualAxis
 * read, so no callback fires before something reads that property.
 */
using System;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;

namespace Game.Use
{
    public class ScreenSpaceInput
    {
        public const string UseManagerX = "UseRadialX";
        private const string UseManagerY = "UseRadialY";

        private VirtualAxis _virtualAxis = null;

        public ScreenSpaceInput(Action<Vector3> onDrag, Action<Vector3> onUp)
        {
            OnUp = onUp;
            OnDrag = onDrag;
        }

        private event Action<Vector3> OnUp;
        private event Action<Vector3> OnDrag;

        public VirtualAxis VirtualAxis
        {
            get
            {
                if (_virtualAxis == null)
                {
                    _virtualAxis = CnInputManager.GetVirtualAxis(UseManagerX);
                    // Subscribing only after a successful lookup lets a missing axis be retried on
                    // a later access. A found axis is cached, so it is subscribed once.
                    if (_virtualAxis != null)
                    {
                        _virtualAxis.OnUp += ProcessUp;
                        _virtualAxis.OnDrag += ProcessDrag;
                    }
                }

                return _virtualAxis;
            }
        }

        private void ProcessUp()
        {
            // Both constructor callbacks must be non-null, since these handlers invoke them
            // directly.
            OnUp((Vector3)_virtualAxis.LocalPosition);
        }

        private void ProcessDrag()
        {
            OnDrag((Vector3)_virtualAxis.LocalPosition);
        }
    }
}
