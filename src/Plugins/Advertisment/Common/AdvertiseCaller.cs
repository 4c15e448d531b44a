using UnityEngine;

namespace Plugins.Advertisment.Common
{
    /// <summary>
    /// Requests the ad of one placement, e.g. from a button.
    /// </summary>
    public class AdvertiseCaller : MonoBehaviour
    {
        public AdvertiseTypes Type = AdvertiseTypes.REWARDED_VIDEO;
        public string PlacementId;

        public void Call()
        {
            AdvertisementManager.Instance.RequestAdvertise(Type, PlacementId);
        }
    }
}
