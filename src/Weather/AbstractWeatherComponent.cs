using UnityEngine;

namespace Weather
{
    /// <summary>
    /// A day-cycle driven visual: every frame the day cycle calls UpdateComponent with the day's
    /// progress (0..1), then UpdateShaderProperties.
    /// </summary>
    public abstract class AbstractWeatherComponent : MonoBehaviour
    {
        public abstract void UpdateComponent(float dayProgress);

        public abstract void UpdateShaderProperties();
    }
}
