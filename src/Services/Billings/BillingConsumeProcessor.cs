/*
 * Applies a completed in-app purchase and records it. While enabled it handles each purchase event
 * from the billing behaviour. The product id finds the shop pivot, and the pivot's shop id finds
 * the balance record. The shop manager activates that balance, and a history row for the shop is
 * created or updated, then written back to the game database. A failed lookup logs an error and
 * returns before anything is granted or recorded.
 */
using Game.DataBase;
using Game.Shop;
using Patterns.Portable.Singletons;
using System.Linq;
using Systems.TimeManager;
using UnityEngine;

namespace Services.Billings
{
    public class BillingConsumeProcessor : MonoBehaviour
    {
        private void OnEnable()
        {
            AbstractBillingBehaviour.OnApplyPurchase += ApplyPurchase;
        }

        private void OnDisable()
        {
            AbstractBillingBehaviour.OnApplyPurchase -= ApplyPurchase;
        }

        public static void ApplyPurchase(string productId) {
            Debug.Log("[BillingManager] -> ProcessPurcachedProduct " + productId);
             var shopPivot = DataBaseManager.BalanceDataBase.Table<ShopPivot>().FirstOrDefault(x => x.InAppIndificator == productId);
             if (shopPivot == null) {
                 Debug.LogError("[BillingManager] ->  Damaged ShopPivot. Not found: " + productId);
                 return;
             }

             var shopBalance = DataBaseManager.BalanceDataBase.GetRecords<ShopBalance, ShopBalance>(x => x.ShopId == shopPivot.ShopId);
             if (shopBalance == null) {
                 Debug.LogError("[BillingManager] -> Damaged ShopBalance. Not found. " + shopPivot.ShopId);
                 return;
             }

             ShopManager.Activate(shopBalance);
             // Example: the first purchase of a shop creates a row with count 1, and a third
             // purchase finds count 2, raises it to 3 and refreshes the time.
             var history = DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == shopPivot.ShopId);
             if (history != null) {
                 history.TransactionsCount++;
                 history.TransactionTime = TimeManager.CurrentDateTime;
             }
             else {
                 history = new ShopHistoryData() { ShopId = shopPivot.ShopId, TransactionsCount = 1, TransactionTime = TimeManager.CurrentDateTime };
             }

             DataBaseManager.GameDataBase.WriteSingle(history, true);
        }
    }
}
