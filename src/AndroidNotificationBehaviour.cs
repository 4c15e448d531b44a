/*
 * Implements the local-notification contract with the Android notification manager: Initialize
 * logs the identifier of the notification that opened the app, if any, and Schedule, Cancel and
 * CancelAll call the manager directly. A placement string becomes the numeric request id through
 * its hash code, so scheduling and cancelling the same placement string address the same
 * notification.
 */
using SA.Android.App;
using SA.CrossPlatform.Notifications;
using System;
using UnityEngine;

internal class AndroidNotificationBehaviour : LocalNotificationBehaviour
{
    public override void Initialize()
    {
        var client = UM_NotificationCenter.Client;
        // This is null when the app was not opened from a notification, and then nothing is
        // logged.
        var notification = client.LastOpenedNotification;

        if(notification != null)
        {
            Debug.Log($"Opened By Notification: {notification.Identifier}");
        }

        client.OnNotificationClick.AddListener(request => { });
    }

    public override void Schedule(string placementId, string title, string message, float seconds)
    {
        var builder = new AN_NotificationCompat.Builder();

        builder.SetContentTitle(title);
        builder.SetContentText(message);

        var trigger = new AN_AlarmNotificationTrigger();
        // The trigger is given as a span of seconds rather than a clock time.
        trigger.SetDate(TimeSpan.FromSeconds(seconds));

        int id = placementId.GetHashCode();

        var request = new AN_NotificationRequest(id, builder, trigger);
        AN_NotificationManager.Schedule(request);
    }

    public override void Cancel(string placementId)
    {
        AN_NotificationManager.Cancel(placementId.GetHashCode());
    }

    public override void CancelAll()
    {
        AN_NotificationManager.CancelAll();
    }
}
