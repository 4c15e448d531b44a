/*
 * Drives global cloud shader values from the day cycle and the current weather type. Each
 * UpdateComponent call samples the clouds gradient at the day progress and eases density,
 * sharpness and brightness toward per-weather targets. Nothing reaches the shaders until
 * UpdateShaderProperties copies these fields into global properties through the ShaderProperties
 * singleton, so it must run after UpdateComponent for changes to show. OnValidate pushes current
 * values when they are edited in the inspector.
 */
using System;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Weather
{
    public class SimpleClouds : SimpleParticles.AbstractWeatherEffect
    {
        [SerializeField] private Gradient m_CloudsGradient;

        /// <summary>
        /// The gray default is only a starting value; UpdateComponent overwrites it with the
        /// gradient sample on every call.
        /// </summary>
        [SerializeField] private Color m_CloudsColor = Color.gray;

        public CloudParameters Parameters;

        private void OnValidate()
        {
            UpdateShaderProperties();
        }

        [Serializable]
        public class CloudParameters
        {
            [Tooltip("Density of the clouds.")]
            [TOD_RangeAttribute(0, 5)]
            public float Density = 1;

            [Tooltip("Sharpness of the clouds.")]
            [TOD_Min(0)]
            public float Sharpness = 3;

            [Tooltip("Brightness of the clouds.")]
            [TOD_Min(0)]
            public float Brightness = 1;

            [Tooltip("Scale of the first cloud layer.")]
            public Vector2 Scale1 = new Vector2(3, 3);

            [Tooltip("Scale of the second cloud layer.")]
            public Vector2 Scale2 = new Vector2(7, 7);
        }

        /// <summary>
        /// Each case moves a parameter by the fraction deltaTime/FadeTime of its remaining
        /// distance, so values approach targets exponentially rather than arriving at a fixed time.
        /// For example, Density 1 toward 2 with deltaTime 0.02 and FadeTime 1 becomes 1.02, then
        /// 1.0396. Mathf.Lerp clamps that fraction to 1, so a FadeTime at or below deltaTime snaps
        /// straight to the target.
        /// </summary>
        public override void UpdateComponent(float dayProgress)
        {
            m_CloudsColor = m_CloudsGradient.Evaluate(dayProgress);

            switch (WeatherType)
            {
                case SimpleWeather.WeatherType.Clear:
                    Parameters.Density = Mathf.Lerp(Parameters.Density, 1f, Time.deltaTime / FadeTime);
                    Parameters.Sharpness = Mathf.Lerp(Parameters.Sharpness, 5f, Time.deltaTime / FadeTime);
                    Parameters.Brightness = Mathf.Lerp(Parameters.Brightness, 1f, Time.deltaTime / FadeTime);
                    break;
                case SimpleWeather.WeatherType.Cloudy:
                    Parameters.Sharpness = Mathf.Lerp(Parameters.Sharpness, 2f, Time.deltaTime / FadeTime);
                    Parameters.Density = Mathf.Lerp(Parameters.Density, 2f, Time.deltaTime / FadeTime);
                    Parameters.Brightness = Mathf.Lerp(Parameters.Brightness, 0.75f, Time.deltaTime / FadeTime);
                    break;
                case SimpleWeather.WeatherType.LightRain:
                    Parameters.Sharpness = Mathf.Lerp(Parameters.Sharpness, 0.75f, Time.deltaTime / FadeTime);
                    Parameters.Density = Mathf.Lerp(Parameters.Density, 1f, Time.deltaTime / FadeTime);
                    Parameters.Brightness = Mathf.Lerp(Parameters.Brightness, 0.2f, Time.deltaTime / FadeTime);
                    break;
                case SimpleWeather.WeatherType.HeavyRain:
                    Parameters.Sharpness = Mathf.Lerp(Parameters.Sharpness, 0.35f, Time.deltaTime / FadeTime);
                    Parameters.Brightness = Mathf.Lerp(Parameters.Brightness, 0.2f, Time.deltaTime / FadeTime);
                    Parameters.Density = Mathf.Lerp(Parameters.Density, 2f, Time.deltaTime / FadeTime);
                    break;
                // Foggy leaves every cloud parameter where it is.
                case SimpleWeather.WeatherType.Foggy:
                    break;
                // Any WeatherType value not listed above throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void UpdateShaderProperties()
        {
            // Unity's bool conversion is false when no ShaderProperties instance exists, and then
            // no global is written.
            if (AutoMonoSingleton<ShaderProperties>.Instance)
            {
                Shader.SetGlobalFloat(AutoMonoSingleton<ShaderProperties>.Instance.ID_CloudDensity, Parameters.Density);
                Shader.SetGlobalFloat(AutoMonoSingleton<ShaderProperties>.Instance.ID_CloudSharpness, Parameters.Sharpness);
                // Brightness scales the gradient color, and the same product feeds both the cloud
                // and moon-cloud colors.
                Shader.SetGlobalColor(AutoMonoSingleton<ShaderProperties>.Instance.ID_CloudColor, m_CloudsColor * Parameters.Brightness);
                Shader.SetGlobalColor(AutoMonoSingleton<ShaderProperties>.Instance.ID_MoonCloudColor, m_CloudsColor * Parameters.Brightness);
            }
        }
    }
}
