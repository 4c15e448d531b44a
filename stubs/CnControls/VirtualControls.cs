// Stand-in for CN Controls' VirtualAxis and VirtualButton: named input values with drag and release events.
using System;
using UnityEngine;

namespace Patterns.Portable.CNControls.Scripts.CnInputSystem
{
    public class VirtualAxis
    {
        public VirtualAxis(string name) { Name = name; }

        public string Name { get; }
        public float Value { get; set; }
        /// <summary>True while the control behind the axis is held.</summary>
        public bool IsActive { get; set; }
        /// <summary>Where the stick is, relative to its centre.</summary>
        public Vector2 LocalPosition { get; set; }

        public event Action OnDrag;
        public event Action OnUp;
    }

    public class VirtualButton
    {
        public VirtualButton(string name) { Name = name; }

        public string Name { get; }
        public bool IsPressed { get; internal set; }
        public Vector3 Position { get; internal set; }
        internal int DownFrame = -1;
        internal int UpFrame = -1;
    }
}
