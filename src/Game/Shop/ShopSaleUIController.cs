/*
 * Shows a sale banner that counts down the 24 hours after the first launch time and hides itself
 * when they run out. IndicateSale only sets the percent label, e.g. 30 → "-30%".
 */
using System;
using Systems.TimeManager;
using UnityEngine;
using UnityEngine.UI;
using TimeManager = Systems.TimeManager.TimeManager;
namespace Game.Shop
{
    using UnityEngine;

    public class ShopSaleUIController : MonoBehaviour
    {
        private DateTime _firstLaunch;
        private DateTime _saleTime;

        [SerializeField]
        private Text _timerText;
        [SerializeField]
        private Text _percentsText;

        private TimeSpan ts;

        public bool IsActive => (_saleTime - TimeManager.CurrentDateTime).TotalSeconds > 0;

        public void IndicateSale(int percents)
        {
            _percentsText.text = $"-{percents}%";
        }
        private void Start()
        {
            _firstLaunch = TimeManager.GetFirstLaunchTime();
            _saleTime = _firstLaunch.AddHours(24);
        }

        private void Update()
        {
            ts = _saleTime - TimeManager.CurrentDateTime;

            // Once the sale has expired the whole object is deactivated, which stops further
            // Update calls.
            if (ts.TotalSeconds <= 0)
            {
                gameObject.SetActive(false);
                Debug.Log("SALE ENDED " + ts);
                return;
            }

            // Formats the remaining time as hours:minutes:seconds, e.g. 5 h 3 min 9 s →
            // "05:03:09".
            _timerText.text = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}";
        }
    }
}
