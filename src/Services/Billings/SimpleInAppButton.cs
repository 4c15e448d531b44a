/*
 * UI button hook that starts a purchase through the billing manager's active backend, using either
 * its configured ProductId or an id passed in.
 */
using Services.GooglePlayService;
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;

namespace Services.Billings
{
    public class SimpleInAppButton : MonoBehaviour
    {

        public string ProductId;

        public void Buy()
        {
            SingletonMono<BillingManager>.Instance.Behaviour.Purchase(ProductId);
        }
        public void Buy(string productId)
        {
            SingletonMono<BillingManager>.Instance.Behaviour.Purchase(productId);
        }

        /// <summary>
        /// Setter as a method so a UI event with a string argument can assign ProductId.
        /// </summary>
        public void ProductId_set(string productId)
        {
            ProductId = productId;
        }
    }
}
