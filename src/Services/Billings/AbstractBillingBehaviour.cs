/*
 * Base for in-app purchase backends; subclasses report delivered products through ApplyPurchase,
 * which raises one static event shared by all instances.
 */
using System;

namespace Services.Billings
{
    public abstract class AbstractBillingBehaviour
    {
        public static event Action<string> OnApplyPurchase;
        protected void ApplyPurchase(string productId)
        {
            // With no subscribers the delivered product id is dropped silently.
            if (OnApplyPurchase != null)
                OnApplyPurchase.Invoke(productId);
        }

        public abstract string[] ProductsIds { get; }
        public abstract string GetPrice(string productId);
        public abstract void Connect();
        public abstract void Purchase(string productId);
    }
}
