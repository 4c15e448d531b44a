using UnityEngine;
using System.Linq;

#if UNITY_ANDROID
using SA.Android.Vending.Billing;
using SA.Android.Utilities;
#endif

namespace Services.Billings
{
    public class AndroidBillingBehaviour : DummyBillingBehaviour
    {

#if (!UNITY_ANDROID || UNITY_EDITOR)
#else

        public override string[] ProductsIds
        {
            get
            {
                return AN_Billing.Inventory.Products.Select(x => x.ProductId).ToArray();
            }
        }



        public override string GetPrice(string productId)
        {
            var product = AN_Billing.Inventory.Products.FirstOrDefault(x => x.ProductId == productId);

            if (product != null)
                return product.Price;
            else
                return null;
        }

        public override void Connect()
        {
            AN_Billing.Connect((result) => {
                BillingManager.IsConected = result.IsSucceeded;
                if (result.IsSucceeded)
                {
                    foreach (var purchase in AN_Billing.Inventory.Purchases)
                        ProcessPurchase(purchase);
                }
                else
                {
                    AN_Logger.Log("Billing service connection failed: " + result.Error.FullMessage);
                }
            });
        }

        private void ProcessPurchase(AN_Purchase purchase)
        {
            AN_Logger.Log("[BillingManager] -> Connect : Restore By purchase.ProductId" + purchase.ProductId);
            if (purchase.Type == AN_ProductType.SUBS)
                ApplyPurchase(purchase.ProductId);
            else
                AN_Billing.Consume(purchase, (consume) =>
                {
                    if (consume.IsSucceeded)
                        ApplyPurchase(purchase.ProductId);
                    else
                    {
                        Debug.LogError("[BillingManager] Consume Error: " + consume.Error.Message);
                    }
                });
        }

        public override void Purchase(string productId)
        {
            if (!BillingManager.IsConected)
            {
                Debug.Log("[ShopMenu] !ShopManager.IsConected ");
                Connect();
                return;
            }

            var product = AN_Billing.Inventory.GetProductById(productId);

            AN_Billing.Purchase(product, (result) => {
                AN_Logger.Log("Purchase result.IsSucceeded: " + result.IsSucceeded);
                if (result.IsSucceeded)
                {
                    ProcessPurchase(result.Purchase);
                }
                else
                {
                    Debug.Log("Purchase failed: " + result.Error.FullMessage);
                }
            });

        }
#endif
    }
}
