using System;
using Patterns.Portable.UI.UIController;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Craft
{
    /// <summary>
    /// Shows a running craft: a bar filling as time passes and the time left.
    /// </summary>
    public class CraftProgressUIConroller : UIController
    {
        [SerializeField] private Image _progressFill;
        [SerializeField] private Slider _progressSlider;
        [SerializeField] private Text _timeText;

        public float Progress { get; private set; }

        /// <summary>
        /// Seconds left and the craft's whole length, e.g. 30 of 120 fills the bar to 0.75.
        /// </summary>
        public void UpdateCraftProgress(double secondsLeft, double totalSeconds)
        {
            Progress = totalSeconds > 0 ? Mathf.Clamp01((float)(1 - secondsLeft / totalSeconds)) : 1f;

            if (_progressFill) _progressFill.fillAmount = Progress;
            if (_progressSlider) _progressSlider.value = Progress;
            if (_timeText)
            {
                var left = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(secondsLeft)));
                _timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
            }
        }
    }
}
