// Stand-in for DevToDev's DevToDev.Analytics: records each event in a static list and logs it; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
    public class AnalyticsEvent
    {
        public AnalyticsEvent(string name, IReadOnlyDictionary<string, object> values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; }
        public IReadOnlyDictionary<string, object> Values { get; }

        public override string ToString() => Name + " {" + string.Join(", ", Values.Select(v => v.Key + "=" + v.Value)) + "}";
    }

    public static class Analytics
    {
        /// <summary>
        /// Every event since start-up stays here and can be read through Events; nothing in this
        /// class trims the list, while the DevToDev SDK passes its events on to its server.
        /// </summary>
        private static readonly List<AnalyticsEvent> _events = new List<AnalyticsEvent>();

        public static IReadOnlyList<AnalyticsEvent> Events => _events;
        public static bool IsSessionActive { get; private set; }

        public static void StartSession()
        {
            IsSessionActive = true;
            Record("StartSession", new Dictionary<string, object>());
        }

        public static void EndSession()
        {
            IsSessionActive = false;
            Record("EndSession", new Dictionary<string, object>());
        }

        public static void CustomEvent(string eventName, CustomEventParams param)
        {
            Record(eventName, new Dictionary<string, object>(param.Values));
        }

        public static void LevelUp(int level)
        {
            Record("LevelUp", new Dictionary<string, object> { { "level", level } });
        }

        public static void RealPayment(string transactionId, float price, string productName, string currencyCode)
        {
            Record("RealPayment", new Dictionary<string, object>
            {
                { "transactionId", transactionId }, { "price", price }, { "productName", productName }, { "currency", currencyCode }
            });
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Record("InAppPurchase", new Dictionary<string, object>
            {
                { "purchaseId", purchaseId }, { "purchaseType", purchaseType }, { "amount", purchaseAmount },
                { "price", purchasePrice }, { "currency", purchaseCurrency }
            });
        }

        private static void Record(string name, Dictionary<string, object> values)
        {
            var e = new AnalyticsEvent(name, values);
            _events.Add(e);
            Debug.Log("[DevToDev] " + e);
        }
    }
}
