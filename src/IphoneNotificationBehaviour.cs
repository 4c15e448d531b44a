/*
 * Schedules and cancels iOS local notifications through the plugin's user notification center.
 * Initialize asks for sound and alert permission. Each scheduled request is keyed by its placement
 * id, and Cancel uses that same id to remove pending requests, while CancelAll removes all of
 * them.
 */
using UnityEngine;

using SA.iOS.UserNotifications;

internal class IPhoneNotificationBehaviour : LocalNotificationBehaviour
{
    public override void Initialize()
    {
        // The options are bit flags, so OR combines sound and alert into one value.
        int options = ISN_AuthorizationOption.Sound | ISN_AuthorizationOption.Alert;

        ISN_UNUserNotificationCenter.RequestAuthorization(options, (result) => {
            Debug.Log("RequestAuthorization: " + result.IsSucceeded);
        });

    }
    public override void Schedule(string placementId, string title, string message, float seconds)
    {
        ISN_UNNotificationContent c = new ISN_UNNotificationContent();
        c.Title = title;
        c.Body = message;
        bool repeats = false;
        // The cast drops any fraction, e.g. 90.9 seconds becomes 90, and with repeats false the
        // trigger fires once.
        ISN_UNTimeIntervalNotificationTrigger trigger = new ISN_UNTimeIntervalNotificationTrigger((int)seconds, repeats);

        // The placementId is the request identifier that Cancel later passes back.
        ISN_UNNotificationRequest request = new ISN_UNNotificationRequest(placementId, c, trigger);

        ISN_UNUserNotificationCenter.AddNotificationRequest(request, (result) => {
            Debug.Log("AddNotificationRequest: " + result.IsSucceeded);
        });
    }

    public override void Cancel(string placementId)
    {
        ISN_UNUserNotificationCenter.RemovePendingNotificationRequests(new string[] { placementId });
    }

    public override void CancelAll()
    {
        ISN_UNUserNotificationCenter.RemoveAllPendingNotificationRequests();
    }
}
