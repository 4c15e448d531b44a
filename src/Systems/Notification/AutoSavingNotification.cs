using UnityEngine;

namespace Systems.Notification
{
    /// <summary>
    /// One local notification under a fixed id; the fact that it is scheduled is kept in
    /// PlayerPrefs, so Delete cancels it in a later session too.
    /// </summary>
    public class AutoSavingNotification
    {
        private readonly string _key;

        public AutoSavingNotification(string key)
        {
            _key = key;
        }

        public bool IsScheduled
        {
            get { return PlayerPrefs.GetInt(_key, 0) == 1; }
        }

        public void Create(string title, string message, float seconds)
        {
            if (LocalNotificationManager.Behaviour != null)
            {
                LocalNotificationManager.Behaviour.Schedule(_key, title, message, seconds);
            }
            PlayerPrefs.SetInt(_key, 1);
        }

        public void Delete()
        {
            if (IsScheduled && LocalNotificationManager.Behaviour != null)
            {
                LocalNotificationManager.Behaviour.Cancel(_key);
            }
            PlayerPrefs.DeleteKey(_key);
        }
    }
}
