/*
 * Runs a daily gift. DailyBonusData keeps the day counter and the start time of the next show in
 * player prefs. DailyBonusController adds the DailyBonus scene whenever the menu scene loads and
 * that time has started. NextDay moves the start time to a midnight offset by some days, replaces
 * the reminder notification and advances the counter. Initialize must run before any other
 * DailyBonusData call, since time and the notification stay null until then.
 */
using System;
using System.Linq;
using Game.Character;
using Game.DataBase;
using Game.GameSetups;
using Game.Shop;
using Patterns.Portable.Extensions.Anticheat;
using Systems.Notification;
using Systems.TimeManager;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Services.DailyBonus
{
    public class DailyBonusController : MonoBehaviour
    {
        private const string SCENE_NAME = "DailyBonus";

        private void OnEnable()
        {
            // Data is initialized before the scene hook is added, so CheckDailyBonusState never
            // reads a null time.
            DailyBonusData.Initialize();
            SceneManager.sceneLoaded += ListenSceneLoaded;
        }

        private void ListenSceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            if (arg0.name == "MenuScene") CheckDailyBonusState();
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= ListenSceneLoaded;
        }

        private void CheckDailyBonusState()
        {
            if (!DailyBonusData.time.IsStarted) return;
            // The loaded check keeps a second copy of the additive scene from stacking.
            if (!SceneManager.GetSceneByName(SCENE_NAME).isLoaded)
                SceneManager.LoadScene(SCENE_NAME, LoadSceneMode.Additive);
        }

        [ContextMenu("Collapse")]
        public void CollapseDays()
        {
            // Resets the start time to today's midnight; the counter stays put because AddDay(0)
            // changes nothing.
            DailyBonusData.NextDay(0);
            CheckDailyBonusState();
        }

        [ContextMenu("Add a Day")]
        public void AddDay()
        {
            // Moves the start time to yesterday's midnight without touching the day counter.
            DailyBonusData.SetLastShow(-1);
            CheckDailyBonusState();
        }
    }

    public static class DailyBonusData
    {
        private const string CURRENT_DAY_PREFS_NAME = "drawer_yliad";
        private const string SHOW_TIME = "wodniw_yliad";
        private const string NOTIFICATION_KEY = "notification_yliad";

        public static AutoSavingNotification _notification;


        public const string balanceKey = "day";

        public static event Action OnShowStateChanged;

        public static int CurrentDay
        {
            get { var day = SafePlayerPrefs.GetInt(CURRENT_DAY_PREFS_NAME, 0); return day; }
            private set
            {
                // The old value is read before the write; the event fires only on a real change,
                // while the write and log happen every time.
                var changed = CurrentDay != value;
                Debug.Log(" Set Current Day: " + value);
                SafePlayerPrefs.SetInt(CURRENT_DAY_PREFS_NAME, value);

                if (changed && OnShowStateChanged != null)
                    OnShowStateChanged();
            }
        }
        /// <summary>
        /// E.g. CurrentDay 15 gives WeekDay 7, and 16 gives 0.
        /// </summary>
        public static int WeekDay { get { return CurrentDay % 8; } }

        public static AutoSavingTimePlayerPrefs time = null;

        public static void Initialize()
        {
            time = new AutoSavingTimePlayerPrefs(SHOW_TIME);
            _notification = new AutoSavingNotification(NOTIFICATION_KEY);
            // On first run this starts the timer at today's midnight and leaves the counter
            // unchanged.
            if (!time.IsLoaded) NextDay(0);
        }

        public static void NextDay(int delta = 1)
        {
            var lt = TimeManager.CurrentDateTime;
            // Truncates to midnight first, e.g. delta 1 gives the start of tomorrow.
            time.StartTime = new DateTime(lt.Year, lt.Month, lt.Day).AddDays(delta);
            _notification.Delete();
            // The old reminder is deleted first so only one stays pending; the new one is passed
            // 24*3600 = 86400.
            _notification.Create("Take your gift!", "There is something interesting for You!", 24*3600);
            AddDay(delta);
        }

        public static void SetLastShow(int delta = 0)
        {
            var lt = TimeManager.CurrentDateTime;
            time.StartTime = new DateTime(lt.Year, lt.Month, lt.Day).AddDays(delta);
        }

        public static void AddDay(int delta = 1)
        {
            // On WeekDay 7 a positive step is applied twice: from 15 with delta 1 the counter goes
            // to 16, then 17, skipping WeekDay 0, and each step raises OnShowStateChanged.
            if (delta > 0 && WeekDay == 7) { CurrentDay += delta; }
            CurrentDay += delta;
        }

        public static ShopBalance GetBalance(int day)
        {
            // Looks up ShopId 9000 + day, e.g. day 3 reads ShopId 9003.
            ShopBalance found =
                DataBaseManager.BalanceDataBase.Table<ShopBalance>().FirstOrDefault(x => x.ShopId == (9000 + day));
            // Returns null after the warning, so callers must handle a missing reward.
            if (found == null) { Debug.LogWarning("Rewards Balance Not Found. day: " + day); }

            return found;
        }
    }
}
