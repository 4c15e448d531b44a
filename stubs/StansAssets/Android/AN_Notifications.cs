// Stand-in for Stans Assets Android Native's local notifications (SA.Android.App): requests are recorded, nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Android.App
{
    public class AN_NotificationCompat
    {
        public class Builder
        {
            public string ContentTitle { get; private set; }

            public void SetContentTitle(string title) => ContentTitle = title;
            /// <summary>
            /// The text is dropped, unlike in the real builder, which puts it in the notification
            /// body; only the title is kept, for the log line.
            /// </summary>
            public void SetContentText(string text) { }
        }
    }

    public class AN_AlarmNotificationTrigger
    {
        public TimeSpan Delay { get; private set; }

        public void SetDate(TimeSpan delay) => Delay = delay;
    }

    public class AN_NotificationRequest
    {
        public AN_NotificationRequest(int identifier, AN_NotificationCompat.Builder content, AN_AlarmNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public int Identifier { get; }
        public AN_NotificationCompat.Builder Content { get; }
        public AN_AlarmNotificationTrigger Trigger { get; }
    }

    public static class AN_NotificationManager
    {
        private static readonly List<AN_NotificationRequest> _scheduled = new List<AN_NotificationRequest>();

        /// <summary>The pending requests, in the order they were scheduled.</summary>
        public static IReadOnlyList<AN_NotificationRequest> Scheduled => _scheduled;

        /// <summary>A request with the id of a pending one replaces it.</summary>
        public static void Schedule(AN_NotificationRequest request)
        {
            _scheduled.RemoveAll(r => r.Identifier == request.Identifier);
            _scheduled.Add(request);
            Debug.Log("[AN_NotificationManager] Scheduled " + request.Identifier + " in " + request.Trigger?.Delay + ": " + request.Content?.ContentTitle);
        }

        public static void Cancel(int identifier) => _scheduled.RemoveAll(r => r.Identifier == identifier);

        public static void CancelAll() => _scheduled.Clear();
    }
}
