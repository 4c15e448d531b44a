/*
 * Checks the wallet, the soft and hard shops, billing, ad rewards, the daily bonus and the rate-us
 * window through GameRun commands and dumps of UI objects. Most tests start from Play, which takes
 * the first daily gift in the menu and then loads GameScene. The helpers read the first quoted
 * text of a dump, tap the visible offer slot with a given name, and read purchase history and
 * inbox counts from the slot's data. Where a test needs the store or billing to answer in a
 * certain way, it reaches private fields by reflection and calls them or swaps them directly.
 */
using System;
using System.Linq;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase;
using Game.Shop;
using HelperSystem;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.Portable.UI.UISlot;
using Plugins.Advertisment.Common;
using SA.Android.App;
using Services.Billings;
using Services.DailyBonus;
using Systems.RateUs;
using Systems.Wallet;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>Menu (the first daily gift taken), then GameScene with the opening cutscene done.</summary>
        static GameRun Play()
        {
            var run = new GameRun();
            run.ToMenu();
            // Taking the gift closes the daily bonus window (checked at 351) before the game scene
            // loads.
            run.Do("click TakeButton", "frames 2");
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            return run;
        }

        /// <summary>
        /// Splitting on quote marks and taking index 1 gives the text between the first pair of
        /// quotes: a dump of GoldText "GOLD 20" yields GOLD 20. A dump with no quote throws
        /// IndexOutOfRangeException.
        /// </summary>
        static string Text(GameRun run, string path) => run.Do("dump " + path).Split('"')[1];

        /// <summary>A tap on the shop offer that shows this name.</summary>
        static void Tap(GameRun run, string offer)
        {
            // Only active slots are searched, so a slot with the same name on a hidden tab is
            // never tapped. First throws if no visible slot matches. The button's onClick is
            // invoked directly rather than through a click command.
            Object.FindObjectsOfType<SimpleUISlot>().First(s => s.gameObject.activeInHierarchy && s.Text == offer)._button.onClick.Invoke();
            run.Do("frames 2");
        }

        /// <summary>
        /// A test asserts null here for an offer that was never bought (221, 280).
        /// </summary>
        static ShopHistoryData History(int shopId) => DataBaseManager.GameDataBase.GetRecord<ShopHistoryData>(x => x.ShopId == shopId);
        /// <summary>
        /// One item name can be spread over several inbox records, so their counts are summed; the
        /// sum is 0 when there is no record.
        /// </summary>
        static int Inbox(string name) => InboxStorageManager.Instance.InboxStorage.AllRecords.Where(x => x.Name == name).Sum(x => x.Count);

        /// <summary>What a paid store answers: the purchase went through (the stand-in never says so).</summary>
        static void StorePaid(string productId)
        {
            // Reads the client's private OnPurchaseFinished callback and calls it with a result
            // built with true for the product, as a paid store would. First throws if productId is
            // not among InAppProducts.
            var finished = (Action<UM_PurchaseResult>)typeof(UM_InAppClient).GetField("OnPurchaseFinished",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UM_InAppPurchaseManager.Client);
            finished(new UM_PurchaseResult(UM_InAppPurchaseManager.InAppProducts.First(p => p.id == productId), true, 0));
        }

        /// <summary>A billing that the test alone sets up: every purchase is paid.</summary>
        class PaidBilling : DummyBillingBehaviour
        {
            /// <summary>
            /// Purchase goes straight to ApplyPurchase, with no store involved.
            /// </summary>
            public override void Purchase(string productId) => ApplyPurchase(productId);
        }

        [Fact]
        public void Wallet_KeptWithTheSaveSlot_SpendingMoreThanThereIsRefused()
        {
            using var run = Play();
            Wallet.AddCurrency("GOLD", 30);
            // 40 is more than the 30 held, so the spend is refused and the balance stays at 30.
            // Spending 10 then leaves 20.
            Assert.False(Wallet.Spend("GOLD", 40));
            Assert.True(Wallet.Spend("GOLD", 10));
            Assert.Equal("GOLD 20", Text(run, "ShopHud/GoldText"));
            // The balance is stored in the slot's prefs under "wallet_" followed by the currency
            // name.
            Assert.Equal(20, DataBasePrefs.GetKey<int>("wallet_GOLD"));

            run.Restart();
            run.ToMenu();
            // After a restart, slot 1's menu shows the same 20.
            Assert.Equal(20, Wallet.GetCurrency("GOLD"));
            run.Restart();
            // Opening slot 2 instead shows a balance of 0, so the wallet belongs to the save slot.
            run.Do("frames 3", "call ServerManager ServerManager Initialize 2", "frames 2", "click AgreeButton", "seconds 10");
            Assert.Equal(0, Wallet.GetCurrency("GOLD"));
        }

        [Fact]
        public void SoftShop_BuyWithGold_SpendsAppliesTheOfferAndRecordsIt()
        {
            using var run = Play();
            run.Do("click ShopButton", "frames 2");
            Assert.Equal("StarterPack", Text(run, "Offers/ShopGroup/ShopSlot/Name"));
            Tap(run, "StarterPack");
            Assert.Equal("50", Text(run, "ShopConfirmation/ItemSlot/Price"));
            Assert.Equal("1", Text(run, "ShopConfirmation/ItemSlot/Limit/Count"));
            Assert.Contains("\"20\"", run.Do("dump ShopConfirmation/ItemSlot/ContentPanel"));
            // Splitting on the quoted % token gives one more piece than there are occurrences, so
            // Length - 1 counts 3 of them.
            Assert.Equal(3, run.Do("dump ShopConfirmation/ItemSlot/ContentPanel").Split("\"%\"").Length - 1);

            Wallet.AddCurrency("GOLD", 60);
            run.Do("click BuyButton", "frames 2");
            // 60 gold minus the price of 50 shown at 199 leaves 10.
            Assert.Equal(10, Wallet.GetCurrency("GOLD"));
            Assert.Equal("GOLD 10", Text(run, "ShopHud/GoldText"));
            // The pack's contents go to the inbox (one SurvivalPack and 30 Wood), and offer 1001
            // records one transaction.
            Assert.Equal(1, Inbox("SurvivalPack"));
            Assert.Equal(30, Inbox("Wood"));
            Assert.Equal(1, History(1001).TransactionsCount);
        }

        [Fact]
        public void SoftShop_WantOfGoldOpensTheHardShop_LimitAndCooldownHoldTheOffer()
        {
            using var run = Play();
            run.Do("click ShopButton", "frames 2");
            Tap(run, "StarterPack");
            run.Do("click BuyButton", "frames 2");
            // With no gold the purchase is refused: nothing is recorded, and the shop switches to
            // the hard-currency offers with a tip.
            Assert.Equal(0, Wallet.GetCurrency("GOLD"));
            Assert.Null(History(1001));
            Assert.Equal("GoldSmall", Text(run, "Offers/ShopGroup/ShopSlot/Name"));
            Assert.Equal("Recharge the balance to continue shopping.", Text(run, "TipPanel/TipText"));

            // At its limit: none left, Buy is off.
            Wallet.AddCurrency("GOLD", 100);
            // With 100 gold, buying the StarterPack for 50 leaves 50. Its limit of one is then
            // used up, so the count reads 0 and the Buy button is disabled.
            run.Do("click PopularTab", "frames 2");
            Tap(run, "StarterPack");
            run.Do("click BuyButton", "frames 2");
            Tap(run, "StarterPack");
            Assert.Equal("0", Text(run, "ShopConfirmation/ItemSlot/Limit/Count"));
            Assert.False(Object.FindObjectOfType<ShopConfirmationUIController>().SingleBuyButton.interactable);

            // A cooldown after a purchase: the timer shows and a tap does nothing.
            run.Do("click ConsumableTab", "frames 2");
            // Buying Apples takes the gold from 50 to 40, so Apples cost 10.
            Tap(run, "Apples");
            run.Do("click BuyButton", "frames 2");
            Assert.StartsWith("00:0", Text(run, "Offers/ShopGroup/ShopSlot/Cooldown/Text"));
            // During the cooldown a tap opens no confirmation, and the gold stays at 40.
            Tap(run, "Apples");
            Assert.Null(GameObject.Find("ShopConfirmation"));
            Assert.Equal(40, Wallet.GetCurrency("GOLD"));
        }

        [Fact]
        public void NotEnoughCurrencyDialogs_NoCloses_YesOpensTheShop()
        {
            using var run = Play();
            // The soft-currency error dialog takes a few frames to appear.
            ShopManager.SetSoftError();
            run.Do("frames 5");
            Assert.Equal("You have not enought crystalls!", Text(run, "SmallDialog/Panel/Title"));
            Assert.Equal("No", Text(run, "SmallDialog/Panel/CloseButton/Text"));
            run.Do("click SmallDialog/Panel/CloseButton", "frames 1");
            // Closing with No opens no shop.
            Assert.Null(GameObject.Find("SmallDialog"));
            Assert.Null(GameObject.Find("ShopCanvas"));

            ShopManager.SetHardError();
            // SetHardError changes the dialog title without waiting for any frames.
            Assert.Equal("You have not enought gold!", Text(run, "SmallDialog/Panel/Title"));
            ShopManager.SetSoftError();
            // The action button opens the shop at the Crystals offer's confirmation.
            run.Do("click SmallDialog/Panel/ActionButton", "frames 2");
            Assert.Equal("Crystals", Text(run, "ShopConfirmation/ItemSlot/Name"));
        }

        [Fact]
        public void HardShop_StoreOffersWithoutPrices_ARefusedPurchaseSaysWhy_APaidStoreGrants()
        {
            using var run = Play();
            run.Do("click ShopButton", "frames 2", "click CoinsTab", "frames 2");
            Assert.Equal("GoldSmall", Text(run, "Offers/ShopGroup/ShopSlot/Name"));
            // The price is empty because the store has supplied no prices.
            Assert.Equal("", Text(run, "Offers/ShopGroup/ShopSlot/Price"));

            // The first tap connects billing.
            Tap(run, "GoldSmall");
            Assert.True(BillingManager.IsConected);
            // Asked for the purchase, the store answers unpaid; asked to verify one, the verifier refuses and the dialog says so.
            UM_InAppPurchaseManager.Client.Purchase("gold_small");
            BillingManager.Instance.AskVerify("gold_small", "token");
            run.Do("frames 5");
            Assert.Equal("Payment Verification", Text(run, "SmallDialog/Panel/Title"));
            // Neither the unpaid purchase nor the refused verification changes the wallet or
            // records offer 2001.
            Assert.Equal(0, Wallet.GetCurrency("GOLD"));
            Assert.Null(History(2001));

            StorePaid("gold_small");
            // A paid answer for gold_small grants 100 gold and records one transaction for offer
            // 2001.
            Assert.Equal(100, Wallet.GetCurrency("GOLD"));
            Assert.Equal(1, History(2001).TransactionsCount);

            // Through BillingManager's billing (the dummy sells nothing; the test's pays).
            var behaviour = typeof(BillingBehaviourExtensions).GetField("_behaviour", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            behaviour.SetValue(null, null);
            run.Do("click NoAdsButton", "frames 1");
            // With the field cleared, tapping No Ads does not disable ads.
            Assert.False(AdvertisementManager.IsAdsDisabled);
            behaviour.SetValue(null, new PaidBilling());
            run.Do("click NoAdsButton", "frames 1");
            // The field is cleared again before the asserts, so a failing assert cannot leave
            // PaidBilling in static state for later tests.
            behaviour.SetValue(null, null);
            Assert.True(AdvertisementManager.IsAdsDisabled);
            // Offer 2003 is recorded once for the No Ads purchase that PaidBilling applied.
            Assert.Equal(1, History(2003).TransactionsCount);
        }

        [Fact]
        public void Sale_CountsDownADayFromTheFirstLaunch_ThenEnds()
        {
            using var run = Play();
            Assert.Equal("-30%", Text(run, "SaleBanner/Percents"));
            // The sale runs for 24 hours from the first launch, so a fresh run shows just under a
            // day left.
            Assert.StartsWith("23:59:", Text(run, "SaleBanner/Countdown"));

            // The first launch is moved 25 hours back, stored as ticks, before a restart. The next
            // start therefore finds the sale over: the shop button stays and the banner is gone.
            PlayerPrefs.SetString("time_manager_first_launch", DateTime.Now.AddHours(-25).Ticks.ToString());
            run.Restart();
            run.ToMenu();
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            Assert.True(GameObject.Find("ShopButton"));
            Assert.Null(GameObject.Find("SaleBanner"));
        }

        [Fact]
        public void AdRewards_NeverDeliveredByTheStandIn_ADeliveredOneIsApplied()
        {
            using var run = Play();
            ShopManager.OpenShopAdsSoft();
            // With no ad available, the purchase is still recorded as a transaction but grants no
            // SOFT.
            run.Do("frames 2", "click BuyButton", "frames 2");
            Assert.Equal(0, Wallet.GetCurrency("SOFT"));
            Assert.Equal(1, History(3005).TransactionsCount);

            // A test delivers the rewards that an ad network would.
            var ads = AdvertisementManager.Instance;
            // The ad is marked available, and each Reward call then delivers the pending reward as
            // an ad network would.
            ads.IsAvailable = true;
            ShopManager.OpenShopAdsSoft();
            run.Do("frames 2", "click BuyButton", "frames 2");
            ads.Reward();
            // Each ADS_CRYSTAL reward adds 30 SOFT: 30 after the first, 60 after the second.
            Assert.Equal(30, Wallet.GetCurrency("SOFT"));

            ads.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO, "ADS_CRYSTAL");
            ads.Reward();
            Assert.Equal(60, Wallet.GetCurrency("SOFT"));
            // The ShopBalance passed with ADS_ITEM decides what is delivered: two Apples to the
            // inbox.
            ads.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO, "ADS_ITEM", new ShopBalance { ItemName = "Apple", ItemCount = 2 });
            ads.Reward();
            Assert.Equal(2, Inbox("Apple"));
            var energy = Object.FindObjectOfType<AdvertiseRewardsProcessor>().EnergyMetric.Metric;
            energy.CurrentValue = 50;
            // ADD_ENERGY adds its argument to the metric: 50 + 20 = 70.
            ads.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO, "ADD_ENERGY", 20);
            ads.Reward();
            Assert.Equal(70, energy.CurrentValue);
        }

        [Fact]
        public void DailyBonus_OnMenuLoadTheDaysGift_TakingItAdvancesTheDayAndSchedulesTheReminder()
        {
            using var run = new GameRun();
            run.ToMenu();
            // Days are counted from 0, and day 0's gift is Wood x10.
            Assert.Equal("Day 0", Text(run, "DailyBonus/Day"));
            Assert.Equal("Wood x10", Text(run, "DailyBonus/Reward"));
            run.Do("click TakeButton", "frames 2");
            Assert.False(GameRun.Loaded("DailyBonus"));
            Assert.Equal(10, Inbox("Wood"));
            Assert.Equal(1, DailyBonusData.CurrentDay);
            // The reminder scheduled last is the gift reminder, set for 24 hours later.
            var reminder = AN_NotificationManager.Scheduled.Last();
            Assert.Equal("Take your gift!", reminder.Content.ContentTitle);
            Assert.Equal(TimeSpan.FromHours(24), reminder.Trigger.Delay);

            run.Restart();
            run.ToMenu();
            // After a restart on the same day, the gift is not offered again.
            Assert.False(GameRun.Loaded("DailyBonus"));
        }

        [Fact]
        public void DailyBonus_AfterTheLastDayTheWeekStartsAgain()
        {
            using var run = new GameRun();
            run.ToMenu();
            // Each pass takes the gift, and AddDay then moves on a day so that the window shows
            // again. After seven passes the window shows Day 7.
            for (int day = 0; day < 7; day++) run.Do("click TakeButton", "frames 2", "call DailyBonusController DailyBonusController AddDay", "frames 2");
            Assert.Equal("Day 7", Text(run, "DailyBonus/Day"));
            Assert.Equal("SurvivalPack x1", Text(run, "DailyBonus/Reward"));
            run.Do("click TakeButton", "frames 2", "call DailyBonusController DailyBonusController AddDay", "frames 2");
            // CurrentDay keeps counting up to 9, while the shown day wraps back to Day 1 with its
            // own reward.
            Assert.Equal(9, DailyBonusData.CurrentDay);
            Assert.Equal("Day 1", Text(run, "DailyBonus/Day"));
            Assert.Equal("Apple x3", Text(run, "DailyBonus/Reward"));
        }

        [Fact]
        public void RateUs_AfterTheTutorialAndTheCooldown_TheAnswerIsKept()
        {
            using var run = new GameRun();
            run.ToMenu();
            run.Do("click TakeButton", "frames 2");
            var rateUs = RateUsManager.Instance;
            // Host.Build.Set writes the private _cooldownTime a minute into the past, so the
            // cooldown counts as over.
            void CooldownPassed() => Host.Build.Set(rateUs, "_cooldownTime", DateTime.Now.AddMinutes(-1));
            CooldownPassed();
            NewGameCutscene.IsDone = true;
            run.Do("call SceneLoader SceneLoader LoadSceneAsync GameScene Single", "seconds 2");
            // In GameScene, before the tutorial is complete, the window does not show.
            Assert.False(GameRun.Loaded("RateUsWindow"));

            HelperController.Instance.CompleteTutorial();
            run.Do("call SceneLoader SceneLoader LoadSceneAsync MenuScene Single", "seconds 2");
            // Once the tutorial is complete, going back to the menu shows the window.
            Assert.True(GameRun.Loaded("RateUsWindow"));
            run.Do("click LaterButton", "frames 2");
            Assert.False(GameRun.Loaded("RateUsWindow"));
            // Later is stored, and the window is unavailable until the cooldown passes again.
            Assert.Equal((int)RateUsState.Later, PlayerPrefs.GetInt("RateUsWindowState"));
            Assert.False(rateUs.IsAvailable);

            CooldownPassed();
            run.Do("call RateUsManager RateUsManager Show", "frames 2", "click YesButton", "frames 2");
            Assert.Equal((int)RateUsState.Yes, PlayerPrefs.GetInt("RateUsWindowState"));
            // Yes is stored and opens the app's store page.
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", AndroidNativeUtility.LastOpenedUrl);
            CooldownPassed();
            run.Do("call RateUsManager RateUsManager Show", "frames 2");
            // After a Yes, Show does nothing even with the cooldown over.
            Assert.False(GameRun.Loaded("RateUsWindow"));

            rateUs.SetState(RateUsState.No);
            // A No also leaves the window unavailable.
            Assert.False(rateUs.IsAvailable);
        }
    }
}
