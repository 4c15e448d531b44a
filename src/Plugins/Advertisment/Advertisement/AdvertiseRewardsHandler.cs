using Plugins.Advertisment.Common;
using UnityEngine;

namespace Plugins.Advertisment.Advertisement
{
    /// <summary>
    /// Receives the rewards of finished ads while enabled; subclasses grant them by placement.
    /// </summary>
    public abstract class AdvertiseRewardsHandler : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
            AdvertisementManager.OnRewarded += ProcessReward;
        }

        protected virtual void OnDisable()
        {
            AdvertisementManager.OnRewarded -= ProcessReward;
        }

        protected virtual void ProcessReward(string placementId, object data)
        {
            Debug.Log("[AdvertiseRewardsHandler] Reward " + placementId);
        }
    }
}
