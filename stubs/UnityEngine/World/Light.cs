// Stand-in for Unity's UnityEngine.Light: stores its settings; GetLights lists the enabled lights of a type.
using System.Linq;

namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;

        /// <summary>Enabled lights of the type on active objects whose culling mask takes the layer (any layer when negative).</summary>
        public static Light[] GetLights(LightType type, int layer)
            => Object.FindObjectsOfType<Light>()
                .Where(l => l.type == type && (layer < 0 || (l.cullingMask & (1 << layer)) != 0)).ToArray();
    }
}
