using System;
using System.Globalization;
using UnityEngine;

namespace Systems.TimeManager
{
    /// <summary>
    /// The game's clock for timers, sales and daily events. It reads the device clock, so it is
    /// ready at once; the first launch time is kept in PlayerPrefs.
    /// </summary>
    public static class TimeManager
    {
        private const string FIRST_LAUNCH_KEY = "time_manager_first_launch";

        public static bool IsInited
        {
            get { return true; }
        }

        public static DateTime CurrentDateTime
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// The time of the first call ever made on this device, stored on that call.
        /// </summary>
        public static DateTime GetFirstLaunchTime()
        {
            long ticks;
            if (PlayerPrefs.HasKey(FIRST_LAUNCH_KEY) &&
                long.TryParse(PlayerPrefs.GetString(FIRST_LAUNCH_KEY), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                return new DateTime(ticks);
            }

            var now = CurrentDateTime;
            PlayerPrefs.SetString(FIRST_LAUNCH_KEY, now.Ticks.ToString(CultureInfo.InvariantCulture));
            return now;
        }
    }
}
