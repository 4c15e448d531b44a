/*
 * Decides when to offer the rate-us window and loads it additively. The offer is checked on every
 * scene load once TimeManager is ready. The player must have finished the tutorial, or no
 * HelperController must exist; the player must not have answered Yes or No; and a five-minute
 * cooldown must have passed. The answer is kept in PlayerPrefs across sessions, while the cooldown
 * is held only in memory.
 */
using HelperSystem;
using Patterns.Portable.Singletons;
using Services.Analytics;
using Systems.SceneLoader;
using Systems.TimeManager;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Systems.RateUs
{
    public sealed class RateUsManager : SingletonMono<RateUsManager>
    {
        private const string WINDOW_STATE_KEY = "RateUsWindowState";
        private const string RATE_US_NAME = "RateUsWindow";

#pragma warning disable 0414
        [SerializeField] private System.DateTime _cooldownTime;
        [SerializeField] private bool _isInited = false;
#pragma warning restore 0414

        private const double COOLDOWN_TIME = 5;

        /// <summary>
        /// Initializes lazily on the first read after TimeManager is ready, so the first offer
        /// comes at least five minutes after that point.
        /// </summary>
        private bool IsInited
        {
            get
            {
                if(_isInited == false && TimeManager.TimeManager.IsInited)
                {
                    _cooldownTime = TimeManager.TimeManager.CurrentDateTime.AddMinutes(COOLDOWN_TIME);
                    _isInited = true;
                    Debug.Log($"[{nameof(RateUsManager)}] -> Inited");
                }
                return _isInited;
            }
        }

        public bool IsAvailable
        {
            get
            {
                var result = false;
                switch(_windowState)
                {
                    case RateUsState.None:
                    case RateUsState.Later:
                        result = IsCooldowned();
                        break;
                    case RateUsState.No:
                        result = false;
                        break;
                    case RateUsState.Yes:
                        result = false;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Stored as an int in PlayerPrefs; with no saved value it reads as None.
        /// </summary>
        private RateUsState _windowState { get => (RateUsState)PlayerPrefs.GetInt(WINDOW_STATE_KEY, (int)RateUsState.None); set => PlayerPrefs.SetInt(WINDOW_STATE_KEY, (int)value); }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoadedHandler;
        }

        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode loadMode)
        {
            if(IsInited)
            {
                Show();
            }
        }

        public void Show()
        {
            if((HelperController.HasInstance && HelperController.Instance.IsTutorialComplete()) || !HelperController.HasInstance)
            {
                // Example: ready at time T, so the cooldown ends at T+5 min. A scene loaded at T+3
                // shows nothing; one loaded at T+6 opens the window and pushes the cooldown to
                // T+11.
                if(IsAvailable && IsCooldowned())
                {
                    SceneLoader.SceneLoader.Instance.LoadScene(RATE_US_NAME, LoadSceneMode.Additive);
                    AddTimer();
                }
            }
        }

        public void Hide()
        {
            SceneManager.UnloadSceneAsync(RATE_US_NAME);
        }

        public void SetState(RateUsState state)
        {
            // Logs the answer to analytics before storing it.
            AnalyticsService.SendEvent("RateUs", state.ToString(), "0");
            _windowState = state;
        }

        public void AddTimer()
        {
            _cooldownTime = TimeManager.TimeManager.CurrentDateTime.AddMinutes(COOLDOWN_TIME);
        }
        
        private bool IsCooldowned()
        {
            // True only when strictly later than the cooldown; false until initialized.
            return IsInited && System.DateTime.Compare(TimeManager.TimeManager.CurrentDateTime, _cooldownTime) > 0;
        }
    }
}
