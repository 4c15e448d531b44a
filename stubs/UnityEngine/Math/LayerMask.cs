// Stand-in for Unity's UnityEngine.LayerMask (32-bit layer mask; names from the engine's built-in layers).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        // Built-in layer names; user layers have no names here.
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
