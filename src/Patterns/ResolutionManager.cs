/*
 * Scales the game window's render resolution while keeping the startup aspect ratio. The width is
 * held in a ranged value, and it can be set from a UI slider, nudged by key presses, or changed
 * automatically from frame-rate readings. UpdateResolution derives the height from the width. When
 * IsAutoEnabled is set, each reading outside the allowed frame-rate band grows or shrinks the
 * width by ten percent, except while a scene is loading.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;

using Patterns.RangedFloat;
using Systems.AdvancedFramesCounter;
using Systems.SceneLoader;

namespace Patterns
{
    public class ResolutionManager : SingletonMono<ResolutionManager>
    {
        
        public static bool IsAutoEnabled=false;

        [SerializeField] private int _defaultHeight;
        [SerializeField] private int _defaultWidth;
        public RangedFloatValue _width = new RangedFloatValue(860, 1, 1);
        /// <summary>
        /// Frame-rate band within which no automatic change happens.
        /// </summary>
        public RangedFloat.RangedFloat _limits = new RangedFloat.RangedFloat(33, 59);

        private float _changeStep = 0.1f;

        float _updateInterval = 0;

        


        #region API

        void Start()
        {
            // Replaces the serialized range on start and records the startup screen size, which
            // later serves as the reference for the height.
            _width = new RangedFloatValue(640, Screen.width, Screen.width);
            _defaultWidth = Screen.width;
            _defaultHeight = Screen.height;
        }
        
        void Update()
        {
            // Holding a key shifts the width by the frame time, about one unit per second held;
            // the change takes effect at the next UpdateResolution call.
            if (Input.GetKey("="))
            {
                _width.CurrentValue += Time.deltaTime;
            }
            if (Input.GetKey("-"))
            {
                _width.CurrentValue -= Time.deltaTime;
            }
        }


        void OnValidate()
        {
            UpdateResolution();
        }



        private const float STABLE_FPS = 33;


        #endregion
        #region Internal
        void OnEnable()
        {
            // The subscription here and its removal in OnDisable must reach the same counter, so
            // both pass the same argument.
            AutoMonoSingleton<FramesCounterManager>.Instance.GetCouner(3f).OnChange += OnMeasureFps;
        }

        void OnDisable()
        {
            AutoMonoSingleton<FramesCounterManager>.Instance.GetCouner(3f).OnChange -= OnMeasureFps;
        }

        void OnMeasureFps(Int32 fps)
        {
            if (!IsAutoEnabled)
            {
                return;
            }
            if (_limits.RangeContains(fps))
            {
                return;
            }
            if (SceneLoader.IsActive)
            {
                return;
            }

            // Example: at a width of 1000, a positive Percents result gives 1100 and any other
            // result gives 900.
            _width.CurrentValue *= (1 + _changeStep * (_limits.Percents(fps) > 0 ? 1 : -1));
            // When the width sits at its minimum, the resolution is not reapplied.
            if (_width.CurrentValue != _width.MinValue)
            {
                UpdateResolution();
            }
        }

        void UpdateResolution()
        {
            // The height is the width's fraction of the range maximum times the startup height.
            // With a maximum of 1920, a startup height of 1080 and a width of 960, this sets 960
            // by 540, windowed.
            Screen.SetResolution((int)_width.CurrentValue, (int)((_width.CurrentValue) / _width.MaxValue * _defaultHeight), false);
        }

        /// <summary>
        /// Slider bounds are copied from the range each call, then its value is read as the
        /// width.
        /// </summary>
        public void UpdateResolution(Slider slider)
        {
            slider.maxValue = _width.MaxValue;
            slider.minValue = _width.MinValue;
            _width.CurrentValue = slider.value;
            UpdateResolution();
        }

        #endregion
    }

}
