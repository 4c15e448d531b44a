/*
 * Abstract contract for platform notification back ends: initialize, then schedule or cancel
 * reminders keyed by a placement string.
 */
using Patterns.Interfaces;

public abstract class LocalNotificationBehaviour : IInitializable
{
    public abstract void Initialize();
    public abstract void Schedule(string placementId, string title, string message, float seconds);
    public abstract void Cancel(string placementId);
    public abstract void CancelAll();
}
