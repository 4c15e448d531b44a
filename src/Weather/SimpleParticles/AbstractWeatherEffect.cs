/*
 * Base for weather effects that carry a target weather type and a fade duration, leaving easing
 * and shader output to subclasses.
 */
using UnityEngine;

namespace Weather.SimpleParticles
{
    public abstract class AbstractWeatherEffect : AbstractWeatherComponent
    {
        [Header("Fade Time In Seconds")]
        public float FadeTime = 1f;

        public SimpleWeather.WeatherType WeatherType;

        public abstract override void UpdateComponent(float dayProgress);

        public abstract override void UpdateShaderProperties();
    }
}
