using System;
using System.Globalization;
using UnityEngine;

namespace Systems.TimeManager
{
    /// <summary>
    /// A timed window kept across sessions: it starts a delay after it is first initialized and
    /// lasts a given length (both in minutes). The start time is saved in PlayerPrefs under the key.
    /// </summary>
    public class TimeEvent : IDisposable
    {
        private readonly string _key;
        private readonly float _delayMinutes;
        private readonly float _lengthMinutes;
        private string _notificationId;

        public bool IsInited { get; private set; }
        public DateTime StartTime { get; private set; }

        public DateTime EndTime
        {
            get { return StartTime.AddMinutes(_lengthMinutes); }
        }

        public TimeEvent(string key, float delayMinutes, float lengthMinutes)
        {
            _key = key;
            _delayMinutes = delayMinutes;
            _lengthMinutes = lengthMinutes;
        }

        /// <summary>
        /// Loads the saved start, or starts a new window now plus the delay and saves it. With
        /// notify, a local notification is scheduled for the start.
        /// </summary>
        public void Initialization(bool notify)
        {
            long ticks;
            if (PlayerPrefs.HasKey(_key) &&
                long.TryParse(PlayerPrefs.GetString(_key), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                StartTime = new DateTime(ticks);
            }
            else
            {
                StartTime = TimeManager.CurrentDateTime.AddMinutes(_delayMinutes);
                PlayerPrefs.SetString(_key, StartTime.Ticks.ToString(CultureInfo.InvariantCulture));
            }

            IsInited = true;

            if (notify && LocalNotificationManager.Behaviour != null)
            {
                var seconds = (float)(StartTime - TimeManager.CurrentDateTime).TotalSeconds;
                if (seconds > 0)
                {
                    _notificationId = _key;
                    LocalNotificationManager.Behaviour.Schedule(_notificationId, _key, _key, seconds);
                }
            }
        }

        public bool IsActive()
        {
            var now = TimeManager.CurrentDateTime;
            return IsInited && now >= StartTime && now < EndTime;
        }

        public bool IsEnded()
        {
            return IsInited && TimeManager.CurrentDateTime >= EndTime;
        }

        /// <summary>
        /// Forgets the saved start, so the next Initialization opens a new window.
        /// </summary>
        public void Delete()
        {
            PlayerPrefs.DeleteKey(_key);
            IsInited = false;
        }

        /// <summary>
        /// Cancels the notification scheduled by this event, if any.
        /// </summary>
        public void Dispose()
        {
            if (_notificationId != null && LocalNotificationManager.Behaviour != null)
            {
                LocalNotificationManager.Behaviour.Cancel(_notificationId);
            }
            _notificationId = null;
        }
    }
}
