/*
 * Billing backend that does nothing: the price and the product id list come back null, and Connect
 * and Purchase return without effect.
 */
using UnityEngine;

namespace Services.Billings
{
    public class DummyBillingBehaviour : AbstractBillingBehaviour
    {
        public override string GetPrice(string productId)
        {
            return default(string);
        }

        public override string[] ProductsIds
        {
            get
            {
                return default(string[]);
            }
        }


        public override void Connect() { }

        public override void Purchase(string productId) { }
    }
}
