/*
 * Maps delivered product ids to game effects while enabled, listening to the static purchase event
 * and running the matching action from a table built in Awake. Both listed ids set the
 * ads-disabled flag, and any other id is logged and ignored.
 */
using System;
using System.Collections.Generic;
using Plugins.Advertisment.Common;
using UnityEngine;

namespace Services.Billings
{
    public class BillingProcessor : MonoBehaviour
    {
        Dictionary<string, Action<string>> actionsCollection;

        private void Awake()
        {
            Initialize();
        }

        void Initialize()
        {
            // Unity runs Awake before OnEnable, so the table exists before the first purchase
            // event can arrive.
            actionsCollection = new Dictionary<string, Action<string>>()
        {
            {"ads_disable_month", (data) =>
            {
                AdvertisementManager.IsAdsDisabled = true;
            }},
            {"ads_disable_permanent", (data) =>
            {
                AdvertisementManager.IsAdsDisabled = true;
            }}
        };
        }
        private void OnEnable()
        {
            AbstractBillingBehaviour.OnApplyPurchase += ProcessData;
        }

        private void OnDisable()
        {
            AbstractBillingBehaviour.OnApplyPurchase -= ProcessData;
        }

        private void ProcessData(string productId)
        {
            Debug.Log("[BillingProcessor] ProcessData " + productId);

            // An id missing from the table does nothing, so a new product needs an entry here to
            // have any effect.
            if (actionsCollection.ContainsKey(productId))
                actionsCollection[productId].Invoke(productId);
        }
    }
}
