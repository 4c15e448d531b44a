/*
 * Shows a metric as a fill bar and a percentage label, and flashes the bar while an advanced
 * metric reports that it is low. The linked metric's value-change event drives UpdateBar, and its
 * initialization event triggers a resubscription. Handlers are attached on enable and removed on
 * disable, and SetTrackingMetric moves them over to a different metric.
 */
using UnityEngine;
using Patterns.RangedFloat;
using UnityEngine.UI;

namespace Game.UI.Player
{
    public class MetricUIIndicator : MonoBehaviour
    {
        [SerializeField] private SerializedMetric _linkedMetric;
        private SerializedAdvancedMetric _linkedAdvancedMetric;
        [SerializeField] private DynamicImageFill _dynamicFill;
        [SerializeField] private Text _displayText;

        [SerializeField] private Color _fadeColor = Color.red + Color.grey;
        public string DisplayFormat = "{0}";

        private float _delay = 3f;
        /// <summary>
        /// Starting at the lowest float lets the first low reading flash at once. After that, a
        /// flash can restart only once the 3-second delay has passed.
        /// </summary>
        private float _timer = float.MinValue;

        void Reset()
        {
            _dynamicFill = GetComponent<DynamicImageFill>();
            _displayText = GetComponentInChildren<Text>();
        }

        private void Start()
        {
            // This is null when the metric is not the advanced kind, which turns off the low
            // flash.
            _linkedAdvancedMetric = _linkedMetric as SerializedAdvancedMetric;
            UpdateBar(_linkedMetric.Metric);
            Initialize();
        }

        void OnEnable()
        {
            SetActive(true);
        }

        private void OnDisable()
        {
            SetActive(false);
        }

        public void UpdateBar(RangedFloatValue value)
        {
            if (_dynamicFill != null)
            {
                // The color jumps to _fadeColor and then cross-fades back to its previous color
                // over the same delay that blocks a new flash.
                if (_linkedAdvancedMetric != null && _linkedAdvancedMetric.IsLow && _timer < Time.time)
                {
                    Color baseColor = _dynamicFill.MainImage.color;
                    _timer = Time.time + _delay;
                    _dynamicFill.MainImage.color = _fadeColor;
                    _dynamicFill.MainImage.CrossFadeColor(baseColor, _delay, false, false);
                }

                _dynamicFill.SetFill(value.Percents);
            }

            if (_displayText != null)
            {
                // Percents is a fraction from 0 to 1, so 0.456 becomes 46 and, with the default
                // "{0}" format, the text "46". An empty format falls back to the bare number.
                var p = Mathf.Round(value.Percents * 100);

                if (string.IsNullOrEmpty(DisplayFormat))
                {
                    _displayText.text = p.ToString();
                }
                else
                {
                    _displayText.text = string.Format(DisplayFormat, Mathf.Round(value.Percents * 100));
                }
            }
        }

        public void SetTrackingMetric(SerializedMetric metric)
        {
            // Removing the handlers before the swap stops the old metric from updating this bar
            // afterward.
            SetActive(false);

            _linkedMetric = metric;
            _linkedAdvancedMetric = metric as SerializedAdvancedMetric;
            UpdateBar(metric.Metric);

            SetActive(true);
        }

        void SetActive(bool state)
        {
            // The Unity object check also skips a metric that has been destroyed.
            if (_linkedMetric)
            {
                if (state)
                {
                    _linkedMetric.OnMetricInitialized += Initialize;
                    _linkedMetric.Metric.OnValueChange += UpdateBar;
                }
                else
                {
                    _linkedMetric.OnMetricInitialized -= Initialize;
                    _linkedMetric.Metric.OnValueChange -= UpdateBar;
                }
            }
        }

        /// <summary>
        /// Removing the handlers before adding them leaves exactly one of each, bound to the Metric
        /// the linked object holds at that moment.
        /// </summary>
        void Initialize()
        {
            SetActive(false);
            SetActive(true);
        }
    }
}
