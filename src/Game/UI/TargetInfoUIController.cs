/*
 * Shows a target info panel for three seconds after each SetTracking call, with the metric
 * indicator bound to the given metric. The hide timer runs on the StaticCoroutine singleton, not
 * on this object. Each new call stops the pending timer and starts a fresh one, so repeated
 * tracking keeps the panel up. The panel starts hidden when this component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Game.UI.Player;
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;
using GALMEZA.Portable;
using Game.Constants;

namespace Game.UI
{
    public class TargetInfoUIController : SingletonMono<TargetInfoUIController>
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private MetricUIIndicator _uiIndicator;
        [SerializeField]
        private Text _nameText;

        private void OnEnable()
        {
            SetActive(false);
        }

        private IEnumerator _disable;

        public void SetTracking(SerializedMetric metric)
        {
            SetActive(true);
            _uiIndicator.gameObject.SetActive(true);
            _uiIndicator.SetTrackingMetric(metric);

            if (_disable != null)
            {
                // Stopping the earlier timer keeps an older call from hiding the panel before the
                // new three seconds are up.
                StaticCoroutine.Instance.StopCoroutine(_disable);
            }

            _disable = Disable();
            StaticCoroutine.Instance.StartCoroutine(_disable);
        }

        public void SetName(string name="")
        {
            if(_nameText != null)
                _nameText.text = name;
        }    

        private IEnumerator Disable()
        {
            yield return new WaitForSeconds(3f);
            SetActive(false);
        }

        private void SetActive(bool state)
        {
            if (_panel)
            {
                _panel.SetActive(state);
            }
        }

        
    }
}
