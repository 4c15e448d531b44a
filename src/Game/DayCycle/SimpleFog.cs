/*
 * Drives Unity's global fog density from the current weather type, and while the player is under
 * water uses a fixed density and a colour taken from a day gradient. Swimming events toggle the
 * underwater state, switch the fog receiver object and turn the sky's atmospheric fog off under
 * water. The weather system's per-frame calls then either ease density toward a per-weather target
 * or sample the underwater gradient.
 */
using Game.Character;
using UnityEngine;
using Weather.SimpleParticles;
using Weather.SimpleWeather;

namespace Game.DayCycle
{
    public class SimpleFog : AbstractWeatherEffect
    {
        #region Fields

        [Header("Underwater")]
        public bool IsUnderwater;

        public Color UnderwaterColor;
        /// <summary>
        /// Sampled by day progress into UnderwaterColor, which UpdateShaderProperties applies as
        /// the fog colour.
        /// </summary>
        public Gradient m_UnderwaterGradient;

        public GameObject UnderwaterFogReciver;
        public float UnderwaterDensity = 0.17f;

        #endregion

        #region Methods

        public void Start()
        {
            RenderSettings.fog = true;
        }

        private
        void OnEnable()
        {
            Swiming.OnUnderwaterChange += SetUnderwater;
        }

        private
        void OnDisable()
        {
            Swiming.OnUnderwaterChange -= SetUnderwater;
        }

        private void SetUnderwater(bool state)
        {
            RenderSettings.fog = true;
            IsUnderwater = state;
            UnderwaterFogReciver.SetActive(state);
            // Under water the sky's fog mode is None; on surfacing it returns to Atmosphere.
            TOD_Sky.Instance.Fog.Mode = state? TOD_FogType.None : TOD_FogType.Atmosphere;

            if (IsUnderwater)
                RenderSettings.fogDensity = UnderwaterDensity;
            else
                UpdateFog(1);
        }

        public override void UpdateComponent(float dayProgress)
        {
            if (IsUnderwater)
                UnderwaterColor = m_UnderwaterGradient.Evaluate(dayProgress);
            else
                UpdateFog(Time.deltaTime / this.FadeTime);
        }

        private void UpdateFog(float progress)
        {
            // Weather types not listed leave density unchanged; targets rise from 0.005 for Clear
            // to 0.04 for Foggy.
            switch (WeatherType)
            {
                case WeatherType.Clear:
                    RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.005f, progress);
                    break;
                case WeatherType.Cloudy:
                    RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.01f, progress);
                    break;
                case WeatherType.LightRain:
                    RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.02f, progress);
                    break;
                case WeatherType.HeavyRain:
                    RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.03f, progress);
                    break;
                case WeatherType.Foggy:
                    RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0.04f, progress);
                    break;
            }
        }

        public override void UpdateShaderProperties()
        {
            if (IsUnderwater)
                RenderSettings.fogColor = UnderwaterColor;
        }

        #endregion
    }
}
