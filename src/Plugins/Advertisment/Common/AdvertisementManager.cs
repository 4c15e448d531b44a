using System;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Plugins.Advertisment.Common
{
    /// <summary>
    /// Requests ads and hands out their rewards. A reward is granted only when an ad network
    /// reports a finished video through Reward; with no network linked, requests fail and nothing
    /// is granted. Buying "no ads" sets IsAdsDisabled for good.
    /// </summary>
    public class AdvertisementManager : AutoMonoSingleton<AdvertisementManager>
    {
        private const string ADS_DISABLED_KEY = "ads_disabled";

        /// <summary>
        /// Raised with the placement and its data when a rewarded ad finished.
        /// </summary>
        public static event Action<string, object> OnRewarded;

        public static bool IsAdsDisabled
        {
            get { return PlayerPrefs.GetInt(ADS_DISABLED_KEY, 0) == 1; }
            set { PlayerPrefs.SetInt(ADS_DISABLED_KEY, value ? 1 : 0); }
        }

        /// <summary>
        /// True when an ad network is linked and can show ads.
        /// </summary>
        public bool IsAvailable { get; set; }

        private Action _rewardCallback;
        private string _pendingPlacement;
        private object _pendingData;

        /// <summary>
        /// The action run once when the next requested rewarded ad finishes.
        /// </summary>
        public void SetRewardCallback(Action callback)
        {
            _rewardCallback = callback;
        }

        public void RequestAdvertise(AdvertiseTypes type, string placementId = null, object data = null)
        {
            _pendingPlacement = placementId;
            _pendingData = data;
            if (!IsAvailable)
            {
                Debug.Log("[AdvertisementManager] No ad network, " + type + " not shown");
                _rewardCallback = null;
            }
        }

        /// <summary>
        /// Called by the ad network when the requested video was watched to the end.
        /// </summary>
        public void Reward()
        {
            var callback = _rewardCallback;
            _rewardCallback = null;
            callback?.Invoke();
            // An ad asked for without a placement (the shop's offers) is paid through its callback alone.
            if (_pendingPlacement != null)
                OnRewarded?.Invoke(_pendingPlacement, _pendingData);
        }
    }
}
