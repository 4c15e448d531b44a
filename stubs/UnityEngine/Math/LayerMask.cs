// Stand-in for Unity's UnityEngine.LayerMask (32-bit layer mask; names from the engine's built-in layers).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
