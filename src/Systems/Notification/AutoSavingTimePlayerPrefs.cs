using System;
using System.Globalization;
using UnityEngine;

namespace Systems.Notification
{
    /// <summary>
    /// A start time saved in PlayerPrefs under a key whenever it is set.
    /// </summary>
    public class AutoSavingTimePlayerPrefs
    {
        private readonly string _key;
        private DateTime _startTime;

        /// <summary>
        /// True when a saved time was found on construction.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public AutoSavingTimePlayerPrefs(string key)
        {
            _key = key;
            long ticks;
            if (PlayerPrefs.HasKey(_key) &&
                long.TryParse(PlayerPrefs.GetString(_key), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                _startTime = new DateTime(ticks);
                IsLoaded = true;
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                PlayerPrefs.SetString(_key, value.Ticks.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// True once the game clock has reached the start time.
        /// </summary>
        public bool IsStarted
        {
            get { return TimeManager.TimeManager.CurrentDateTime >= _startTime; }
        }
    }
}
