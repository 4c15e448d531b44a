// Stand-in for Ultimate Mobile's SA.CrossPlatform.Notifications center: the app is never opened from a notification here.
using SA.Foundation.Events;

namespace SA.CrossPlatform.Notifications
{
    public class UM_NotificationRequest
    {
        public int Identifier { get; }
    }

    public class UM_NotificationCenterClient
    {
        /// <summary>The notification that opened the app, or null.</summary>
        public UM_NotificationRequest LastOpenedNotification { get; set; }

        public SA_Event<UM_NotificationRequest> OnNotificationClick { get; } = new SA_Event<UM_NotificationRequest>();
    }

    public static class UM_NotificationCenter
    {
        public static UM_NotificationCenterClient Client { get; } = new UM_NotificationCenterClient();
    }
}
