/*
 * Registers its light with PointLightManager while enabled and unregisters it while disabled, in
 * edit mode as well as play mode.
 */
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Systems.CustomLight
{
    [ExecuteInEditMode]
    public class GameFire : MonoBehaviour
    {
        public Light _light;

        /// <summary>
        /// Fills _light from this object, else from its children. Register reads _light, so it must
        /// be set before the component is enabled.
        /// </summary>
        private void Reset()
        {
            if (!_light)
            {
                _light = GetComponent<Light>();
            }

            if (!_light)
            {
                _light = GetComponentInChildren<Light>();
            }
        }
        private void OnEnable()
        {
            PointLightManager.Instance.Register(this);
        }
        private void OnDisable()
        {
            PointLightManager.Instance.UnRegister(this);
        }
    }
}
