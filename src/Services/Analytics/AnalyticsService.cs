/*
 * Opens an analytics session on Start and closes it when the singleton is destroyed, and offers
 * SendEvent for custom events with one parameter.
 */
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Services.Analytics
{
    public class AnalyticsService : SingletonMono<AnalyticsService>
    {
        ///Category- Type of object
        ///Action - Action type
        ///Label(Optional) - Action name
        void Start()
        {
            DevToDev.Analytics.StartSession();
            // systemMemorySize is in megabytes, so devices under 850 MB report their model and
            // name at startup.
            if (SystemInfo.systemMemorySize < 850)
            { SendEvent("System", "Low Device", SystemInfo.deviceModel + " | " + SystemInfo.deviceName); }
        }

        protected override void OnDestroy()
        {
            DevToDev.Analytics.EndSession();
            base.OnDestroy();
        }

        public static void TrackTime(string category, string variable, int time, string label)
        {
        }

        public static void SendEvent(string category, string action, string lable = "")
        {
            var param = new DevToDev.CustomEventParams();

            // E.g. SendEvent("Server", "Balance", "v2") sends category "Server" with the parameter
            // Balance = "v2".
            param.AddParam(action, lable);
            DevToDev.Analytics.CustomEvent(category, param);
        }
    }
}
