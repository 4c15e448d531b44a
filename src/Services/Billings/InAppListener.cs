/*
 * Listens for finished purchases from the purchase client and drops an event whose Google
 * signature repeats the previous one. On success it grants the product through BillingManager,
 * then raises OnProductProcessed, which AnalyticsListener reports.
 */
using System;
using Game.DataBase;
using Game.GameSetups;
using Game.Shop;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Services.Billings
{
    /// <summary>
    ///  This manager handles On Product Purchased Event
    /// </summary>
    public class InAppListener : SingletonMono<InAppListener>
    {
        /// <summary>
        /// Holds only the latest signature, so only back-to-back repeats are blocked.
        /// </summary>
        private string LastSignature;


        void OnEnable()
        {
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinishedHandler;
        }

        void OnDisable()
        {
            UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinishedHandler;
        }

        private void OnPurchaseFinishedHandler(UM_PurchaseResult result)
        {
            string transactionId = result.TransactionId;
            Debug.Log("[InAppListener] transactionId ." + transactionId);

            var purchaseInfo = result.Google_PurchaseInfo;
            // Without Google purchase info the duplicate check is skipped entirely.
            if (purchaseInfo != null)
            {
                if (LastSignature == purchaseInfo.Signature)
                {
                    Debug.Log("[InAppListener] Block by Signature. " + purchaseInfo.Signature);
                    return;
                }
                LastSignature = result.Google_PurchaseInfo.Signature;
            }

            // Status bar text appears only in test builds.
            if (GlobalGameManager.IS_TEST) UM_ExampleStatusBar.text = "Product " + result.product.id + (result.isSuccess ? " purchase Success" : " purchase Failed" + result.ResponceCode);

            Debug.Log("[InAppListener] -> OnPurchaseFinished Id: " + result.product.id + " | Result: " + result.isSuccess + " | " + "IsProductPurchased " + UM_InAppPurchaseManager.Client.IsProductPurchased(result.product) + " ");

            // Failed purchases are logged and go no further.
            if (result.isSuccess)
            {
                ProcessPurchasedProduct(result);
            }
        }

        public static event Action<UM_PurchaseResult> OnProductProcessed;

        public void ProcessPurchasedProduct(UM_PurchaseResult result)
        {
            // Grants directly by product id, without going through AskVerify.
            SingletonMono<BillingManager>.Instance.ProcessPurcachedProduct(result.product.id);

            if (OnProductProcessed != null)
                OnProductProcessed(result);
        }
    }
}
