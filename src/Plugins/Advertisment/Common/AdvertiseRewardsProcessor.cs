/*
 * Maps each rewarded-ad placement to the reward it grants. Awake builds the table from placement
 * to handler once. ProcessReward runs the base handling first, then passes the reward data to the
 * matching handler, or logs a warning for an unknown placement. ADS_CRYSTAL adds SOFT currency
 * equal to the item count of the TimeCrystals shop entry. ADS_ITEM re-keys a shop balance and
 * activates it, and ADD_ENERGY adds an integer to the energy metric.
 */
using Plugins.Advertisment.Advertisement;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Plugins.Advertisment.Common
{
    public class AdvertiseRewardsProcessor : AdvertiseRewardsHandler
    {
        public SerializedMetric EnergyMetric;
        protected Dictionary<string, Action<object>> CallbackCollection;

        protected override void ProcessReward(string placementId, object data)
        {
            base.ProcessReward(placementId, data);

            // CallbackCollection is filled in Awake, so this lookup depends on Awake having run
            // first.
            if (CallbackCollection.ContainsKey(placementId))
            {
                CallbackCollection[placementId].Invoke(data);
            }
            else
            {
                Debug.LogWarning("No processor : " + placementId);
            }
        }

        private void Awake()
        {
            CallbackCollection = Initialize();
        }

        protected Dictionary<string, Action<object>> Initialize()
        {
            return new Dictionary<string, Action<object>>()
            {
                {"ADS_CRYSTAL", (data) => {
                 // The data argument is not used here: the amount comes from the balance tables,
                 // found first by shop name and then by shop id, and either miss stops before any
                 // currency is added.
                 var shopPivot = Game.DataBase.DataBaseManager.BalanceDataBase.Table<Game.Shop.ShopPivot>().FirstOrDefault(x => x.ShopName == "TimeCrystals");
                 if (shopPivot == null) {
                     Debug.Log("[AdvertiseCaller] ->  Damaged ShopPivot. Not found: FreeCrystals");
                     return;
                 }

                 var shopBalance = Game.DataBase.DataBaseManager.BalanceDataBase.Table<Game.Shop.ShopBalance>().FirstOrDefault(x => x.ShopId == shopPivot.ShopId);
                 if (shopBalance == null) {
                     Debug.Log("[AdvertiseCaller] -> Damaged ShopBalance. Not found. " + shopPivot.ShopId);
                     return;
                 }

                 Systems.Wallet.Wallet.AddCurrency("SOFT", shopBalance.ItemCount);
             }},
                 {"ADS_ITEM", (data) => {
                      // data must be a ShopBalance, and its ShopKey is overwritten on that same
                      // object before activation.
                      var balance = data as Game.Shop.ShopBalance;
                      balance.ShopKey = "ADD_ITEM";
                      Game.Shop.ShopManager.Activate(balance);
             }},
                 {"ADD_ENERGY", (data) => {
                      // data must be a boxed int, because the unboxing cast throws for any other
                      // type.
                      EnergyMetric.Metric.CurrentValue += (int)data;
             }},
            };
        }
    }
}
