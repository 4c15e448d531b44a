/*
 * Builds the shop grid for one tab at a time. CreateSlots turns ShopPivot records whose ShopId /
 * 1000 equals the tab number into rows of up to CollumsCount slots. Each slot gets a price, a
 * description, a cooldown timer from ShopHistoryData and a remaining purchase limit. Tab 2 goes to
 * CreateShopSlots instead, which lists in-app products and starts billing purchases. The last tab
 * built is kept in lastType, so a call with no argument rebuilds it.
 */
using Patterns.Portable.UI.UIController;
using Game.Constants;
using Game.DataBase;
using Game.GameSetups;
using Game.Shop;
using Patterns.Portable.UI.UISlot;
using Plugins.SmartLocalization;
using Services.Billings;
using Services.Analytics;
using SA.Common.Pattern;
using Services.GooglePlayService;
using Systems.TimeManager;
using System;
using System.Linq;
using UnityEngine;
using Patterns.Portable.UI.UISlot.Modules;

namespace Game.Shop
{
    public class ShopMenuUIController : UIController
    {
        public ShopConfirmationUIController ConfirmationUiController;

        public SimpleUISlot _slotPrefab;
        public SpawnerUIModule _shopSpawner;
        public SimpleUISlot GroupPrefab;

        public int CollumsCount = 2;

        [SerializeField]
        ShopTabType _defaultTab;
        /// <summary>
        /// Tab remembered for CreateSlots() with no argument; it starts on Coins.
        /// </summary>
        public int lastType = (int) ShopTabType.Coins;
        public override void OnActivate(bool state)
        {
            base.OnActivate(state);

            if (state)
            {
                // Rebuilds the default tab and hides the confirmation panel when nothing is
                // spawned yet, or when rows from an earlier build are present.
                if (_shopSpawner._spawned.Count == 0 ||
                        _shopSpawner._spawned.Any(x => x.gameObject.name == GroupPrefab.name)) SetDefaults();    
            }

            
        }

        void SetDefaults()
        {
            CreateSlots((int) _defaultTab);
            ConfirmationUiController.SetActive(false);
        }

        public void CreateSlots(int type = -1)
        {
            // A negative value means reuse the last tab; the chosen tab is stored either way.
            if (type<0) type = lastType;
            lastType = type;

            if (type == 2)
            {
                CreateShopSlots();
                return;
            }
                

            _shopSpawner.Clear();
            // The tab number is the thousands part of ShopId: 3004 / 1000 == 3 in integer
            // division.
            var records = DataBaseManager.BalanceDataBase.Table<ShopPivot>().Where(x => x.ShopId / 1000 == type).ToArray();
            if (records == null || records.Length == 0)
            {
                Debug.LogWarning("There is No Shop Records. ");
                
                // Falls back to Popular once; the guard stops recursion when Popular itself is
                // empty. The fallback also sets lastType to Popular.
                if (type != (int) ShopTabType.Popular)
                {
                    CreateSlots((int) ShopTabType.Popular);
                }
                return;
            }

            SpawnerUIModule group = null;
            foreach (var rec in records)
            {
                if (rec == null || !rec.IsActive) continue;
                
                // Starts a new row when none exists or the current one is full. With CollumsCount
                // 2 and five active records this gives rows of 2, 2 and 1. Inactive records are
                // skipped first, so they leave no gaps.
                if (group == null || group._spawned.Count >= CollumsCount)
                    group = _shopSpawner.Spawn(GroupPrefab).FirstOrCreate<SpawnerUIModule>();

                var slot = group.Spawn(_slotPrefab);
                slot.Clear();
                var icon = rec.IconName.ToSprite();
                var value = LocalizationManager.GetValueWithinCategory("Shop.", rec.ShopName);
                slot.Init(value,  icon, Color.white);
                slot.SetCallback((s, obj) => ConfirmationUiController.AskConfirmation(obj as ShopPivot), rec);
                slot.FirstOrCreate<DescriptionUIModule>()
                        .SetDescription(LocalizationManager.GetValueWithinCategory("Shop.", rec.Description));
                // A Cost of 0 shows "FREE" and hides the coin icon.
                slot.FirstOrCreate<ShopPriceUIModule>().SetActiveCoinsImage((rec.Cost!=0));
                slot.FirstOrCreate<ShopPriceUIModule>().SetPrice(rec.Cost == 0 ? "FREE" : rec.Cost.ToString());
                
                var dad = DataBaseManager.GameDataBase.GetRecord<ShopHistoryData>(x => x.ShopId == rec.ShopId);
                if (dad != null)
                {
                    // The cooldown ends Timer seconds after the last transaction. For example, a
                    // record bought at 12:00 with Timer 3600 is locked until 13:00, and while it
                    // runs the click callback is removed.
                    slot.FirstOrCreate<TimerUIModule>()
                            .SetTimer(dad.TransactionTime.AddSeconds(rec.Timer));
                    if (slot.FirstOrCreate<TimerUIModule>().IsActive)
                    {
                        slot.SetCallback(null);
                    }
                }
                // Remaining buys are MultipleBuy minus past transactions, e.g. 3 - 1 = 2; records
                // never bought show the full MultipleBuy.
                slot.FirstOrCreate<ShopLimitationUIModule>().SetLimit(dad!=null ? rec.MultipleBuy - dad.TransactionsCount : rec.MultipleBuy);
            }
        }

        public void CreateShopSlots()
        {
            _shopSpawner.Clear();
            SpawnerUIModule group = null;
            var inAppRecords = UM_InAppPurchaseManager.InAppProducts;
            var records = DataBaseManager.BalanceDataBase.Table<ShopPivot>().Where(x => x.ShopId / 1000 == (int) ShopTabType.Coins).ToArray();
            foreach (var rec in records)
            {
                if (rec == null || !rec.IsActive) continue;

                // Balance rows are matched to store products through InAppIndificator; rows
                // without a product are logged and skipped before any row slot is used.
                var inAppRecord = inAppRecords.FirstOrDefault(x => x.id == rec.InAppIndificator);
                if (inAppRecord == null)
                {
                    Debug.LogError("[ShopMenuUI] CreateShopSlots inAppRecord == null : " + rec.InAppIndificator);
                    continue;
                }
                
                if (group == null || group._spawned.Count >= CollumsCount)
                    group = _shopSpawner.Spawn(GroupPrefab).FirstOrCreate<SpawnerUIModule>();
                
                var slot = group.Spawn(_slotPrefab);
                slot.Clear();
                var icon = rec.IconName.ToSprite();
                slot.Init(LocalizationManager.GetValueWithinCategory("Shop.", rec.ShopName), icon, Color.white);
                // These slots turn DoAsk off, and their payload is the in-app product rather than
                // the ShopPivot.
                slot.FirstOrCreate<ConfirmationUIModule>().DoAsk = false;
                slot.SetCallback((s, obj) =>
                {
                    // Without billing, this starts a connection, hands it CreateShopSlots, and
                    // returns without buying; the player taps again afterwards.
                    if (!BillingManager.IsConected)
                    {
                        Debug.Log("[ShopMenu] !ShopManager.IsConected ");
                        BillingManager.Instance.Connect(CreateShopSlots);
                        return;
                    }

                    // Outside test mode a Google Play connection is also required; it is started
                    // and this tap ends.
                    if (!GlobalGameManager.IS_TEST && !GooglePlayConnection.Instance.IsConnected)
                    {
                        Debug.Log("[ShopMenu] !GooglePlayConnection.IsConected ");

                        GoogleServicesManager.Instance.Connect();
                        return;
                    }

                    var product = obj as UM_InAppProduct;
                    AnalyticsService.SendEvent("Shop", "Payments", product.id);

                    UM_InAppPurchaseManager.Client.Purchase(product.id);
                }, inAppRecord);
                slot.FirstOrCreate<DescriptionUIModule>()
                        .SetDescription(LocalizationManager.GetValueWithinCategory("Shop.", rec.Description)
                                .Replace("\n", System.Environment.NewLine));
                // The price text comes from the store's localized price, not ShopPivot.Cost, and
                // no timer or limit is shown on these slots.
                slot.FirstOrCreate<ShopPriceUIModule>().SetPrice(inAppRecord.LocalizedPrice);
            }
        }

        public void ClearSlots()
        {
            _shopSpawner.Clear();
        }

        public override void Initialize()
        {
            SetDefaults();
        }

        /// <summary>
        /// The values double as the thousands part of ShopId that CreateSlots filters on.
        /// </summary>
        public enum ShopTabType
        {
            None,
            Popular,
            Coins,
            Consumable,
            Exchange
        }
    }
}
