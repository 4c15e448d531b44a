/*
 * Two fishing panels. The pull panel ends fishing as a success when its button is pressed, toggles
 * a tip on a one-second cycle, and places an image at a random spot whenever it is activated. The
 * swipe panel shows progress as an image fill.
 */
using Game.Interaction.GameInteractables;
using Patterns.Portable;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Patterns.RangedFloat;
using Services.Analytics;
using Game.DataBase.Classes;
using Game.UI;

namespace Game.Fishing
{
    public class FishingPullUIController : UIController
    {
        [SerializeField]
        private Button _pullButton;

        [SerializeField]
        private RectTransform rotateImage;

        [SerializeField]
        private GameObject tip;

        /// <summary>
        /// x and y bound the horizontal position, z and w the vertical one.
        /// </summary>
        [SerializeField]
        private Vector4 randomLimitsVector2;

        public override void OnActivate(bool state)
        {
            if (!state) { return; }
            Randomize();
        }

        IEnumerator _retip;
        public void Pull()
        {
            SetTip(false);
            SingletonMono<FishingSystem>.Instance.EndFishing(true);
        }

        public void SetInteractable(bool state)
        {
            _pullButton.interactable = state;
        }

        /// <summary>
        /// Each call stops the previous cycle before starting a new one. After one second Retip
        /// calls SetTip(true), which restarts the cycle, so the tip comes back a second after Pull
        /// hides it and is then set again every second.
        /// </summary>
        public void SetTip(bool state)
        {
            tip.SetActive(state);
            if (_retip != null)
            {
                StopCoroutine(_retip);
            }

            _retip = Retip();
            StartCoroutine(_retip);
        }

        IEnumerator Retip()
        {
            yield return new WaitForSeconds(1);
            SetTip(true);
        }

        void Randomize()
        {
            rotateImage.localPosition = Vector3.zero;
            rotateImage.anchoredPosition = new Vector3(Random.Range(randomLimitsVector2.x, randomLimitsVector2.y), Random.Range(randomLimitsVector2.z, randomLimitsVector2.w), 0);
        }
    }

    public class FishingSwipeUIController : UIController
    {
        [SerializeField]
        private Image _fillProgress;

        /// <summary>
        /// Image.fillAmount is clamped to 0..1, so callers pass a fraction, such as 0.5 for half.
        /// </summary>
        public void SetFill(float percents)
        {
            if (_fillProgress)
            {
                _fillProgress.fillAmount = percents;
            }
        }
    }
}
