/*
 * Tracks enabled GameFire components. While at least one is registered, it pushes the color,
 * position and intensity of up to four point lights into global shader arrays every frame.
 * Register and UnRegister update the fire list, refresh the point light list and switch IsActive,
 * whose setter toggles the PG_VERTEXLIGHT_ON keyword; Update then calls SetShader.
 */
using System.Collections.Generic;
using Weather;
using UnityEngine;
using Patterns.Portable.Singletons;

namespace Systems.CustomLight
{
    [ExecuteInEditMode]
    public class PointLightManager : SingletonMono<PointLightManager>
    {
        [SerializeField]
        bool _isActive;
        [SerializeField]
        List<GameFire> _activeFires;
        [SerializeField]
        Light[] _allLights;

        Vector4[] custom_VertexLightColor = new Vector4[4];
        float[] custom_4LightPosX0 = new float[4];
        float[] custom_4LightPosY0 = new float[4];
        float[] custom_4LightPosZ0 = new float[4];
        float[] custom_4LightAtten0 = new float[4];
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            private set
            {
                // The keyword changes only when the state flips, so repeated registrations do not
                // call ShaderProperties again.
                if (value != _isActive)
                {
                    _isActive = value;
                    ShaderProperties.SetKeyword("PG_VERTEXLIGHT_ON", _isActive);
                }
            }
        }
        private void Update()
        {
            if (IsActive)
            {
                SetShader();
            }
        }

        public void Register(GameFire fire)
        {
            // A fire already in the list is ignored, and the light list is not refreshed for it.
            if (!_activeFires.Contains(fire))
            {
                _activeFires.Add(fire);
                // Sets the fire's light to Point so that it is included in the point light list
                // read next.
                fire._light.type = LightType.Point;

                IsActive = _activeFires.Count > 0;
                _allLights = Light.GetLights(LightType.Point, -1);
            }
        }

        public void UnRegister(GameFire fire)
        {
            // Removing a fire that was never registered leaves the list unchanged, but the lights
            // and IsActive are still refreshed.
            _activeFires.Remove(fire);
            IsActive = _activeFires.Count > 0;
            _allLights = Light.GetLights(LightType.Point, -1);
        }

        public void SetShader()
        {
            // Only the first four entries of _allLights are used, and slots past the number of
            // lights are zeroed. For example, with two point lights, slots 0 and 1 hold their data
            // and slots 2 and 3 are all zero.
            for (int i = 0; i < 4; i++)
            {
                if (i < _allLights.Length)
                {
                    custom_VertexLightColor[i] = _allLights[i].color;
                    custom_4LightPosX0[i] = _allLights[i].transform.position.x;
                    custom_4LightPosY0[i] = _allLights[i].transform.position.y;
                    custom_4LightPosZ0[i] = _allLights[i].transform.position.z;
                    custom_4LightAtten0[i] = _allLights[i].intensity;
                }
                else
                {
                    custom_VertexLightColor[i] = Vector4.zero;
                    custom_4LightPosX0[i] = 0;
                    custom_4LightPosY0[i] = 0;
                    custom_4LightPosZ0[i] = 0;
                    custom_4LightAtten0[i] = 0;
                }
            }
            Shader.SetGlobalVectorArray("custom_VertexLightColor", custom_VertexLightColor);
            Shader.SetGlobalFloatArray("custom_4LightPosX0", custom_4LightPosX0);
            Shader.SetGlobalFloatArray("custom_4LightPosY0", custom_4LightPosY0);
            Shader.SetGlobalFloatArray("custom_4LightPosZ0", custom_4LightPosZ0);
            Shader.SetGlobalFloatArray("custom_4LightAtten0", custom_4LightAtten0);
        }
    }
}
