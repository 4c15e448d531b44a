// Stand-in for Stans Assets iOS Native's SA.iOS.UserNotifications: requests are recorded, nothing is shown.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.iOS.UserNotifications
{
    /// <summary>
    /// Pending requests live only in an in-memory list and never fire, unlike iOS, which delivers
    /// them when their trigger elapses.
    /// </summary>
    public static class ISN_AuthorizationOption
    {
        public const int Sound = 1 << 1;
        public const int Alert = 1 << 2;
    }

    public class ISN_UNNotificationContent
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class ISN_UNTimeIntervalNotificationTrigger
    {
        /// <summary>
        /// The repeats argument is dropped, so no trigger here ever repeats.
        /// </summary>
        public ISN_UNTimeIntervalNotificationTrigger(int timeInterval, bool repeats)
        {
            TimeInterval = timeInterval;
        }

        public int TimeInterval { get; }
    }

    public class ISN_UNNotificationRequest
    {
        public ISN_UNNotificationRequest(string identifier, ISN_UNNotificationContent content, ISN_UNTimeIntervalNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public string Identifier { get; }
        public ISN_UNNotificationContent Content { get; }
        public ISN_UNTimeIntervalNotificationTrigger Trigger { get; }
    }

    public static class ISN_UNUserNotificationCenter
    {
        private static readonly List<ISN_UNNotificationRequest> _pending = new List<ISN_UNNotificationRequest>();

        public static void RequestAuthorization(int options, Action<SA_Result> callback)
        {
            // Authorization always succeeds without any prompt, whatever options are asked for.
            callback?.Invoke(new SA_Result());
        }

        /// <summary>A request with the identifier of a pending one replaces it.</summary>
        public static void AddNotificationRequest(ISN_UNNotificationRequest request, Action<SA_Result> callback)
        {
            _pending.RemoveAll(r => r.Identifier == request.Identifier);
            _pending.Add(request);
            Debug.Log("[ISN_UNUserNotificationCenter] Added " + request.Identifier + " in " + request.Trigger?.TimeInterval + "s: " + request.Content?.Title);
            callback?.Invoke(new SA_Result());
        }

        public static void RemovePendingNotificationRequests(string[] identifiers)
        {
            _pending.RemoveAll(r => Array.IndexOf(identifiers, r.Identifier) >= 0);
        }

        public static void RemoveAllPendingNotificationRequests() => _pending.Clear();
    }
}
