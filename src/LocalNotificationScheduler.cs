/*
 * Cancelling before scheduling on every start replaces any pending daily reminder, so each launch
 * moves it to 86400 seconds from now.
 */
using UnityEngine;

public class LocalNotificationScheduler : MonoBehaviour
{
    public const int dayLong = 86400;

    private const string DailyLaunchNotification = "daily_launch_notification";

    private void Start()
    {
        LocalNotificationManager.Behaviour.Cancel(DailyLaunchNotification);
        LocalNotificationManager.Behaviour.Schedule(DailyLaunchNotification, "Your high score beated!", "Come back to regain leadership!", dayLong);
    }
}
