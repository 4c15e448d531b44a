/*
 * Button handlers for the rate-us window: each records the player's answer with RateUsManager and
 * unloads the window scene. Yes also opens the store rating page for this app. Later restarts the
 * cooldown, so the offer can return at least five minutes later.
 */
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using UnityEngine;

namespace Systems.RateUs
{
    public sealed class RateUsUIController : UIController
    {
        /// <summary>
        /// Built from the app's bundle identifier.
        /// </summary>
        public string APP_URL => "https://play.google.com/store/apps/details?id=" + Application.identifier;

        private void Awake()
        {
            SetActive(true);
        }

        private void RedirectToStore()
        {
            Debug.Log("APP_URL: " + APP_URL);
            AndroidNativeUtility.OpenAppRatingPage(APP_URL);
        }

        public void Btn_Yes()
        {
            RateUsManager.Instance.SetState(RateUsState.Yes);
            RedirectToStore();
            RateUsManager.Instance.Hide();
        }

        public void Btn_No()
        {
            RateUsManager.Instance.SetState(RateUsState.No);
            RateUsManager.Instance.Hide();
        }

        public void Btn_Later()
        {
            RateUsManager.Instance.SetState(RateUsState.Later);
            RateUsManager.Instance.AddTimer();
            RateUsManager.Instance.Hide();
        }
    }
}
