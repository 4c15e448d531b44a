namespace Game
{
    /// <summary>
    /// Names of the timed world events (SimpleGameEvent.EventName).
    /// </summary>
    public enum GameEvents
    {
        None = 0,
        FirstWreck = 1,
        OfflineWreck = 2,
        RegularWreck = 3
    }
}
