/*
 * Shows the trip timer, either as a raw status string or as a remaining TimeSpan without
 * fractional seconds, and can show or hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game.GlobalMap.Path
{
    public class PathUIController : MonoBehaviour
    {
        [SerializeField]
        private Text _timer;

        /// <summary>
        /// Set text value without animation
        /// </summary>
        public void UpdateTimer(string str)
        {
            _timer.text = str;
        }

        public void UpdateTimer(TimeSpan span)
        {
            // Cutting at the first '.' turns "00:01:05.4200000" into "00:01:05"; a span with days,
            // such as "1.02:00:00", becomes just "1".
            _timer.text = span.ToString().Split('.')[0];
        }

        public void SetActive(bool state)
        {
            _timer.enabled = state;
        }
    }
}
