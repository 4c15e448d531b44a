using Patterns.Portable.Singletons;
using UnityEngine;

namespace Weather
{
    /// <summary>
    /// Shader global ids used by the weather, and the switches for shader quality and keywords.
    /// </summary>
    public class ShaderProperties : AutoMonoSingleton<ShaderProperties>
    {
        public int ID_CloudDensity { get; private set; }
        public int ID_CloudSharpness { get; private set; }
        public int ID_CloudColor { get; private set; }
        public int ID_MoonCloudColor { get; private set; }

        public override void Awake()
        {
            base.Awake();
            ID_CloudDensity = Shader.PropertyToID("TOD_CloudDensity");
            ID_CloudSharpness = Shader.PropertyToID("TOD_CloudSharpness");
            ID_CloudColor = Shader.PropertyToID("TOD_CloudColor");
            ID_MoonCloudColor = Shader.PropertyToID("TOD_MoonCloudColor");
        }

        /// <summary>
        /// Highest shader level of detail any shader may use (100 low .. 300 high).
        /// </summary>
        public void SetShaderLOD(int lod)
        {
            Shader.globalMaximumLOD = lod;
        }

        public static void SetKeyword(string keyword, bool state)
        {
            if (state)
            {
                Shader.EnableKeyword(keyword);
            }
            else
            {
                Shader.DisableKeyword(keyword);
            }
        }
    }
}
