// Stand-in for CN Controls' CnInputManager: virtual axes and buttons by name, set by the host in place of on-screen controls.
using System.Collections.Generic;
using UnityEngine;

namespace Patterns.Portable.CNControls.Scripts.CnInputSystem
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, VirtualAxis> _axes = new Dictionary<string, VirtualAxis>();
        static readonly Dictionary<string, VirtualButton> _buttons = new Dictionary<string, VirtualButton>();

        /// <summary>The virtual axis of that name, else the engine's axis of that name (keyboard and mouse).</summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var axis) ? axis.Value : Input.GetAxis(axisName);

        public static VirtualAxis GetVirtualAxis(string axisName) => _axes.TryGetValue(axisName, out var axis) ? axis : null;

        public static bool GetButton(string buttonName) => _buttons.TryGetValue(buttonName, out var b) && b.IsPressed;
        public static bool GetButtonDown(string buttonName) => _buttons.TryGetValue(buttonName, out var b) && b.DownFrame == Time.frameCount;
        public static bool GetButtonUp(string buttonName) => _buttons.TryGetValue(buttonName, out var b) && b.UpFrame == Time.frameCount;
        /// <summary>Screen position of the last touch on that button.</summary>
        public static Vector3 GetButtonPossition(string buttonName) => _buttons.TryGetValue(buttonName, out var b) ? b.Position : Vector3.zero;

        // ---- host side ----
        /// <summary>The axis of that name, made on first use.</summary>
        public static VirtualAxis Axis(string axisName)
        {
            if (!_axes.TryGetValue(axisName, out var axis)) _axes[axisName] = axis = new VirtualAxis(axisName);
            return axis;
        }

        /// <summary>Sets an axis value; a non-zero value means the stick is held.</summary>
        public static void SetAxis(string axisName, float value)
        {
            var axis = Axis(axisName);
            axis.Value = value;
            axis.IsActive = value != 0f;
        }

        public static void SetButton(string buttonName, bool pressed) => SetButton(buttonName, pressed, GetButtonPossition(buttonName));

        /// <summary>Presses or releases a button at a screen position; the down or up edge counts in the next frame.</summary>
        public static void SetButton(string buttonName, bool pressed, Vector3 position)
        {
            if (!_buttons.TryGetValue(buttonName, out var b)) _buttons[buttonName] = b = new VirtualButton(buttonName);
            b.Position = position;
            if (pressed == b.IsPressed) return;
            b.IsPressed = pressed;
            if (pressed) b.DownFrame = Time.frameCount + 1; else b.UpFrame = Time.frameCount + 1;
        }
    }
}
