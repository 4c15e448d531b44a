/*
 * Static entry points for the shop. Activate routes purchased ShopBalance rows to the handler in
 * acts whose key appears inside the row's ShopKey, and raises OnShopActivate once a batch is done.
 * The Open* methods bring up the shop canvas and menu controller and pick a tab through
 * CreateSlots. The soft variants also open the confirmation panel for a fixed ShopPivot record.
 * The Set*Error methods show a dialog whose Yes action calls the matching Open* method, so they
 * need GameUIManager and GameDialog to exist.
 */
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Shop;
using Game.UI;
using Patterns.Portable.Singletons;
using Plugins.Advertisment.Common;
using Plugins.SmartLocalization;
using SA.Common.Pattern;
using SciptableObjects.PowerupEffects.Complete;
using Services.Analytics;
using Services.Billings;
using Services.GooglePlayService;
using Systems.TimeManager;
using Systems.Wallet;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Shop
{
    public class ShopManager : AutoMonoSingleton<ShopManager>
    {
        /// <summary>
        /// Same string as the gold-purchase key in acts.
        /// </summary>
        public const string COINS_ACTION_KEY = "BUY_GOLD";

        /// <summary>
        /// Raised after a whole ShopBalance array has been activated, not after single activations.
        /// </summary>
        public static event Action OnShopActivate;

        public static void Activate(ShopBalance[] keys)
        {
            // An empty array is only logged; OnShopActivate is still raised below.
            if (keys.Length == 0) Debug.LogError("[ShopManager] -> Activate : No Actions found");

            foreach (var balance in keys) Activate(balance);

            if (OnShopActivate != null) OnShopActivate();
        }

        public static void Activate(ShopBalance key)
        {
            if (key == null)
            {
                Debug.LogWarning("Not Added.");
                return;
            }

            // This is a substring match: a ShopKey such as "ADD_ITEM_SWORD" selects the "ADD_ITEM"
            // handler. Only the first matching key the dictionary yields is invoked, so a ShopKey
            // containing two keys runs one handler. No match gives null and nothing runs.
            var balance = acts.Keys.FirstOrDefault(x => key.ShopKey.Contains(x));
            if (!string.IsNullOrEmpty(balance))
            {
                Debug.Log("[ShopManager] -> Activate: | " + balance + " | " + key.ItemName);
                acts[balance].Invoke(key);
            }
        }

        public static void OpenSoftShop()
        {
            var menuController =
                    GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true).SetActiveController<ShopMenuUIController>(true);
            
            // Tab 3 lists records with ShopId / 1000 == 3, the group that record 3004 falls in, so
            // the confirmation opens over its own tab.
            menuController.CreateSlots(3);
            var record = DataBaseManager.BalanceDataBase.Table<ShopPivot>().FirstOrDefault(x => x.ShopId == 3004);
            menuController.ConfirmationUiController.AskConfirmation(record);

            // Hides any dialog that led here, such as the one from SetSoftError.
            if (GameDialog.Instance) GameDialog.Instance.SetActive(false);
        }

        public static void OpenShopAdsSoft()
        {
            var menuController =
                    GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true).SetActiveController<ShopMenuUIController>(true);
            
            // Same flow as OpenSoftShop but confirms record 3005.
            menuController.CreateSlots(3);
            var record = DataBaseManager.BalanceDataBase.Table<ShopPivot>().FirstOrDefault(x => x.ShopId == 3005);
            menuController.ConfirmationUiController.AskConfirmation(record);
            
            if (GameDialog.Instance) GameDialog.Instance.SetActive(false);
        }

        public static void SetSoftError()
        {

            if (!GameUIManager.Instance)
            {
                Debug.LogWarning("[ShopManager] cant call error. GameUIManager == NULL");
                return;
            }
            
            // The first call creates the dialog and passes Show to CreateInstance instead of
            // calling it; later calls show the dialog directly.
            if (!GameDialog.HasInstance)
                GameDialog.CreateInstance(ShopManager.Instance, Show);
            else
                Show();
        }

        /// <summary>
        /// The Yes action leads to OpenSoftShop; No closes the dialog.
        /// </summary>
        public static void Show(bool state)
        {
            var gd = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            gd.SetActive(state);
            gd.SetError("You have not enought crystalls!",
                    "Do you wanna visit shop to get it?");

            gd.SetActions(OpenSoftShop);
            gd.SetCancelText("No");
        }

        public static void Show()
        {
            Show(true);
        }

        public static void OpenHardShop()
        {
            // Tab 2 is the Coins tab, which CreateSlots routes to the in-app product list.
            GameUIManager.Instance.SetActiveController<ShopCanvasUIController>(true).SetActiveController<ShopMenuUIController>(true)
                    .CreateSlots(2);
        }

        public static void SetHardError()
        {
            if (!GameUIManager.Instance)
            {
                Debug.LogWarning("[ShopManager] cant call error. GameUIManager == NULL");
                return;
            }
            
            // Unlike SetSoftError, this relies on GameDialog.Instance already existing.
            GameDialog.Instance.DisplayDialog("You have not enought gold!",
                    "Do you wanna visit shop to get it?", OpenHardShop, null);
        }

        public static Dictionary<string, Action<ShopBalance>> acts = new Dictionary<string, Action<ShopBalance>>
        {
            {
                        "NO_ADS", (balance) =>
                        {
                            AdvertisementManager.IsAdsDisabled = true;
                        }
                    },
            {
                        "ADD_ITEM", (balance) =>
                        {
                            // The item goes to the inbox storage rather than straight into the
                            // inventory; its id is derived from the item name.
                            var item = new ItemRecord(balance.ItemName.ToId(), balance.ItemName, balance.ItemCount);
                            InboxStorageManager.Instance.Add(item);
                        }
                    },
            {
                        "INVENTORY_SLOT", (balance) =>
                        {
                            // The extra slot is credited before the inventory is resized.
                            Wallet.AddCurrency("SLOT", 1);
                            ItemStorageManager.Instance.ResizeInventory();
                        }
                    },
            {
                        "PREM_ACC", (balance) =>
                        {
                            PremiumAccountEffectController.Instance.AddEffect();
                            AdvertisementManager.IsAdsDisabled = true;
                        }
                    },
            {
                "TIME_CRYSTAL", (balance) =>
                {
                            Wallet.AddCurrency("SOFT", balance.ItemCount);
                }
            },
            {
                 "ADS_CRYSTAL", (balance) =>
                {
                           // Crystals are granted only when the rewarded video's callback runs;
                           // the lambda captures balance to read ItemCount then.
                           AdvertisementManager.Instance.
                            SetRewardCallback(() => Wallet.AddCurrency("SOFT", balance.ItemCount));
                             AdvertisementManager.Instance.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO);
                }
            },
            {
                 "BUY_GOLD", (balance) =>
                {
                           Wallet.AddCurrency("GOLD", balance.ItemCount);
                }
            },
        };
    }
}
