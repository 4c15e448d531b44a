/*
 * Notification backend whose initialization, scheduling and cancelling all do nothing, so
 * notification calls return without any effect.
 */
using UnityEngine;

internal class DummyNotificationBehaviour : LocalNotificationBehaviour
{
    public override void Cancel(string placementId)
    {
    }

    public override void CancelAll()
    {
    }

    public override void Initialize()
    {
    }

    public override void Schedule(string placementId, string title, string message, float seconds)
    {

    }
}
