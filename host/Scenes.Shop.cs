// The shop, the wallet, the store and ads, the daily bonus and rate-us: in GameScene the shop canvas (the offers of a tab,
// the confirmation of one offer, the store's real-money offers), the billing and ad-reward handlers, and on screen the
// shop button, the wallet's GOLD and crystals and the sale countdown; the "DailyBonus" and "RateUsWindow" scenes that load
// additively over the menu; DailyBonusController and RateUsManager beside the boot managers (kept across loads); the
// products the store stand-in lists (it gives no prices, as it is not connected).
using Game.Shop;
using Game.UI;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using PG.Billing.Verification;
using Plugins.Advertisment.Common;
using SciptableObjects.PowerupEffects.Complete;
using Services.Billings;
using Services.DailyBonus;
using Systems.RateUs;
using Systems.Wallet;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        static class ShopAssets
        {
            public static SimpleUISlot Offer, Group, Content;
        }

        /// <summary>The store's products: the ids of the Coins tab's offers (BalanceUltimate.Shop.sql).</summary>
        static readonly (string id, string name)[] StoreProducts =
            { ("gold_small", "100 Gold"), ("gold_large", "500 Gold"), ("ads_disable_permanent", "No Ads") };

        static partial void RegisterShop()
        {
            ShopAssets.Offer = Engine.CreateAsset(() => ShopOffer("ShopSlot"));
            ShopAssets.Content = Engine.CreateAsset(() =>
            {
                var go = new GameObject("ContentSlot", typeof(RectTransform));
                return Add<SimpleUISlot>(go, ("_text", Label("Count", go.transform)), ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
            });
            ShopAssets.Group = Engine.CreateAsset(() =>
            {
                // A row of offers: the menu spawns these and fills each with CollumsCount offers.
                var go = new GameObject("ShopGroup", typeof(RectTransform));
                Add<SpawnerUIModule>(go, ("_root", go.transform));
                return Add<SimpleUISlot>(go);
            });
            SceneManager.Register("DailyBonus", DailyBonusScene);
            SceneManager.Register("RateUsWindow", RateUsScene);

            UM_InAppPurchaseManager.InAppProducts.Clear();
            foreach (var (id, name) in StoreProducts)
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = id, DisplayName = name });

            SceneManager.sceneLoaded -= AddBootShop;
            SceneManager.sceneLoaded += AddBootShop;
        }

        /// <summary>Beside the boot managers: the daily bonus and rate-us watch every scene load from the start.</summary>
        static void AddBootShop(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != Program.BootScene) return;
            var services = Obj("ShopServices");
            Add<DailyBonusController>(Obj("DailyBonusController", services.transform));
            Add<RateUsManager>(Obj("RateUsManager", services.transform));
            Object.DontDestroyOnLoad(services);
        }

        /// <summary>An offer of the menu: name, icon, description, price, remaining limit and cooldown.</summary>
        static SimpleUISlot ShopOffer(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            Add<Button>(go);
            var slot = Add<SimpleUISlot>(go, ("_text", Label("Name", go.transform)), ("SlotImage", Add<Image>(Obj("Icon", go.transform))));
            Add<DescriptionUIModule>(go, ("_description", Label("Description", go.transform)));
            Add<ShopPriceUIModule>(go, ("Price", Label("Price", go.transform)), ("CoinsImage", Add<Image>(Obj("Coins", go.transform))));
            var limit = Obj("Limit", go.transform);
            Add<ShopLimitationUIModule>(go, ("_limitPanel", limit), ("_limitCount", Label("Count", limit.transform)));
            var timer = Obj("Cooldown", go.transform);
            Add<TimerUIModule>(go, ("Panel", timer), ("Text", Label("Text", timer.transform)));
            return slot;
        }

        static partial void AddShop(Transform root)
        {
            var services = Obj("ShopManagers", root);
            Add<ShopManager>(Obj("ShopManager", services.transform));
            // The premium account's effect: an experience bonus.
            Add<PremiumAccountEffectController>(Obj("PremiumAccount", services.transform), ("Effect", ScriptableObject.CreateInstance<ExperienceBonusEffect>()));
            var billing = Obj("BillingManager", services.transform);
            Add<BillingManager>(billing, ("_verificator", Add<BillingVerificator>(billing)));
            Add<InAppListener>(billing);
            Add<BillingConsumeProcessor>(billing);
            Add<BillingProcessor>(billing);
            Add<AdvertiseRewardsProcessor>(Obj("AdvertiseRewardsProcessor", services.transform), ("EnergyMetric", PlayerAssets.Energy));

            // The shop canvas, one of the children of the game's UI manager.
            var uiManager = root.GetComponentInChildren<GameUIManager>(true) ?? Add<GameUIManager>(Obj("GameUI", root));
            var canvas = Add<ShopCanvasUIController>(Obj("ShopCanvas", uiManager.transform, false));
            Button("CloseShopButton", canvas.transform, canvas.CloseShop);

            var menuGo = Obj("ShopMenu", canvas.transform);
            var offers = Obj("Offers", menuGo.transform);
            var menu = Add<ShopMenuUIController>(menuGo, ("_slotPrefab", ShopAssets.Offer), ("GroupPrefab", ShopAssets.Group),
                ("_shopSpawner", Add<SpawnerUIModule>(offers, ("_root", offers.transform))),
                ("_defaultTab", ShopMenuUIController.ShopTabType.Popular));
            var tabs = Obj("Tabs", menuGo.transform).transform;
            Button("PopularTab", tabs, () => menu.CreateSlots((int)ShopMenuUIController.ShopTabType.Popular));
            Button("CoinsTab", tabs, ShopManager.OpenHardShop);
            Button("ConsumableTab", tabs, () => menu.CreateSlots((int)ShopMenuUIController.ShopTabType.Consumable));
            // The store's no-ads product bought through BillingManager's billing.
            var noAds = Add<SimpleInAppButton>(Obj("NoAdsButton", menuGo.transform), ("ProductId", "ads_disable_permanent"));
            Add<Button>(noAds.gameObject).onClick.AddListener(noAds.Buy);

            // The confirmation of one offer: its slot with price, limit and contents, and the Buy button.
            var confirmGo = Obj("ShopConfirmation", menuGo.transform, false);
            var itemTransform = Obj("ItemSlot", confirmGo.transform).transform;
            var item = Add<SimpleUISlot>(itemTransform.gameObject, ("_text", Label("Name", itemTransform)),
                ("SlotImage", Add<Image>(Obj("Icon", itemTransform))));
            Add<DescriptionUIModule>(item.gameObject, ("_description", Label("Description", itemTransform)));
            Add<ShopPriceUIModule>(item.gameObject, ("Price", Label("Price", itemTransform)), ("CoinsImage", Add<Image>(Obj("Coins", itemTransform))));
            var limit = Obj("Limit", itemTransform);
            Add<ShopLimitationUIModule>(item.gameObject, ("_limitPanel", limit), ("_limitCount", Label("Count", limit.transform)));
            var contentPanel = Obj("ContentPanel", itemTransform);
            var contents = Obj("Contents", contentPanel.transform);
            Add<SpawnerUIModule>(item.gameObject, ("_root", contents.transform), ("_prefab", ShopAssets.Content));
            var multiple = Obj("MultipleBuyButton", confirmGo.transform, false);
            var confirm = Add<ShopConfirmationUIController>(confirmGo, ("ItemSlot", item), ("_contentPanel", contentPanel),
                ("TypeText", Label("Type", confirmGo.transform)), ("MultipleBuyButton", multiple));
            confirm.SingleBuyButton = Button("BuyButton", confirmGo.transform, confirm.Buy);
            Button("CancelButton", confirmGo.transform, () => confirm.SetActive(false));
            menu.ConfirmationUiController = confirm;

            // On screen: the shop button, the wallet and the sale's countdown.
            var hud = Obj("ShopHud", root).transform;
            ReportsMenu(Button("ShopButton", hud, () => uiManager.SetActiveController<ShopCanvasUIController>(true)), "Shop");
            Add<WalletUIController>(Label("GoldText", hud).gameObject, ("Currency", "GOLD"));
            Add<WalletUIController>(Label("CrystalsText", hud).gameObject, ("Currency", "SOFT"));
            var sale = Obj("SaleBanner", hud);
            var saleUi = Add<ShopSaleUIController>(sale, ("_timerText", Label("Countdown", sale.transform)), ("_percentsText", Label("Percents", sale.transform)));
            Add<ShopSaleManager>(sale, ("_uiController", saleUi));
        }

        /// <summary>The daily gift over the menu: the current day's reward (ShopBalance 9000 + day) and the button that takes it.</summary>
        static void DailyBonusScene()
        {
            var panel = Obj("DailyBonus").transform;
            var ui = Add<DailyBonusUIController>(panel.gameObject, ("_dayText", Label("Day", panel)), ("_rewardText", Label("Reward", panel)));
            Button("TakeButton", panel, ui.Take);
        }

        /// <summary>The rate-us window that RateUsManager loads additively.</summary>
        static void RateUsScene()
        {
            var window = Obj("RateUsWindow");
            var ui = Add<RateUsUIController>(window);
            Label("Title", window.transform, "Do you like the game? Rate us!");
            Button("YesButton", window.transform, ui.Btn_Yes);
            Button("NoButton", window.transform, ui.Btn_No);
            Button("LaterButton", window.transform, ui.Btn_Later);
        }
    }
}
