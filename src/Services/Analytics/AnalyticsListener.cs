/*
 * Forwards game events to analytics. OnEnable subscribes to ten static events from levelling,
 * equipment, scene loading, data loading, localization, purchases, map travel and taming, and
 * OnDisable removes each of them. Each handler packs a few values into DevToDev custom event
 * parameters under a category such as "Player", "Shop" or "Map", or goes through
 * AnalyticsService.SendEvent. Because the sources are static events, reports are sent only while
 * this component is enabled.
 */
using Game.Character;
using Game.Character.PersonEquip;
using Game.DataBase.Classes;
using Game.Environment.SmartAI.Modules;
using Game.GlobalMap;
using Game.GlobalMap.Path;
using Game.Statistic;
using Patterns.Bundles_Downloader;
using Patterns.Portable.Singletons;
using PG.Billing.Verification;
using Plugins.SmartLocalization;
using Services.Billings;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Services.Analytics
{
    public class AnalyticsListener : MonoBehaviour
    {
        private string[] _screensList = { "GameScene", "MenuScene", "SceneLoader" };

        public void OnEnable()
        {
            // Every subscription here has a matching removal in OnDisable; without it the static
            // events would keep referencing this component and reporting after it is disabled or
            // destroyed.
            PlayerLevelManager.OnLevelUp += ListenLevelUp;
            EquipController.OnRecordEquiped += ListenPlayerEquip;
            SceneManager.sceneLoaded += ListenLoadScenes;
            BalanceLoader.OnBalanceLoad += OnBalanceLoad;
            BundlesLoader.OnBundlesLoad += OnBundlesLoad;
            LocalizationManager.OnLocalizationChanged += OnLocalizationChanged;

            InAppListener.OnProductProcessed += ListenInAppProcessed;
            BillingManager.OnProductVerified += ListenProductVerified;
            PathManager.OnTravelFinished += ListenMapTravelFinished;
            SmartAITame.OnTameThis += ListenAnimalTame;
        }

        public void OnDisable()
        {
            BalanceLoader.OnBalanceLoad -= OnBalanceLoad;
            BundlesLoader.OnBundlesLoad -= OnBundlesLoad;
            PlayerLevelManager.OnLevelUp -= ListenLevelUp;
            EquipController.OnRecordEquiped -= ListenPlayerEquip;
            SceneManager.sceneLoaded -= ListenLoadScenes;

            InAppListener.OnProductProcessed -= ListenInAppProcessed;
            BillingManager.OnProductVerified -= ListenProductVerified;
            LocalizationManager.OnLocalizationChanged -= OnLocalizationChanged;
            PathManager.OnTravelFinished -= ListenMapTravelFinished;
            SmartAITame.OnTameThis -= ListenAnimalTame;
        }

        private void ListenLevelUp(float lvl)
        {
            // The float is truncated, e.g. 4.9 becomes level 4.
            var level = (int)lvl;
            DevToDev.Analytics.LevelUp(level);
            var param = new DevToDev.CustomEventParams();
            // Asks for the average of the level just completed: reaching level 5 requests the
            // level 4 average.
            param.AddParam("AveragePerLevel", (double)Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageLevelExperience(level - 1));
            param.AddParam("AveragePerSession", (double)Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageSessionExperience());
            param.AddParam("LevelUp", level);
            DevToDev.Analytics.CustomEvent("Player", param);

        }

        private void ListenPlayerEquip(ItemRecord itemRecord, bool state, IEquipable arg3)
        {
            // Only equipping is reported; calls with state false are ignored.
            if (!state) return;
            var param = new DevToDev.CustomEventParams();
            param.AddParam("Equip", itemRecord.Name);
            DevToDev.Analytics.CustomEvent("Player", param);
        }

        private void OnBundlesLoad(string version)
        {
            // Sent as category "Server" with one parameter "Bundles" holding the version string.
            AnalyticsService.SendEvent("Server", "Bundles", version);
        }

        private void OnBalanceLoad(string version)
        {
            AnalyticsService.SendEvent("Server", "Balance", version);
        }

        private void ListenLoadScenes(Scene scene, LoadSceneMode mode)
        {
            var param = new DevToDev.CustomEventParams();
            // Fires for every scene load, including additive ones such as the DailyBonus scene.
            param.AddParam("Load", scene.name);
            DevToDev.Analytics.CustomEvent("Scene", param);
        }

        private void OnLocalizationChanged(string locale)
        {
            var param = new DevToDev.CustomEventParams();
            param.AddParam("SetLanguage", locale);
            DevToDev.Analytics.CustomEvent("Language", param);
        }

        private void ListenInAppProcessed(UM_PurchaseResult umPurchaseResult)
        {

            var product = umPurchaseResult.product;
            var param = new DevToDev.CustomEventParams();
            // Each purchase is reported twice: once as a "Shop" custom event with name and price,
            // and once as a real payment with transaction id, price, name and currency.
            param.AddParam("Payments", product.DisplayName);
            param.AddParam("Cost", (double)product.ActualPriceValue);
            DevToDev.Analytics.CustomEvent("Shop", param);
            DevToDev.Analytics.RealPayment(umPurchaseResult.TransactionId, product.ActualPriceValue,
                product.DisplayName, product.CurrencyCode);

        }

        private void ListenProductVerified(IPurchaseData purchaseData)
        {
        }

        private void ListenMapTravelFinished(IslandData islandInfo)
        {
            var param = new DevToDev.CustomEventParams();
            // Reports the display name of the island reached.
            param.AddParam("TravelFinished", islandInfo.DisplayName);
            DevToDev.Analytics.CustomEvent("Map", param);

        }

        private void ListenAnimalTame(SmartAITame obj)
        {
            var param = new DevToDev.CustomEventParams();
            // Identifies the tamed animal by its entity's SourceName.
            param.AddParam("AnimalTamed", obj.Entity.SourceName);
            DevToDev.Analytics.CustomEvent("Game", param);
        }

    }
}
