namespace Game.Modules.Pickupable
{
    /// <summary>
    /// A part that must be empty before its object may be picked up again; OnGameDestroy runs
    /// when the object is removed.
    /// </summary>
    public interface IReplacable
    {
        bool IsEmpty { get; }

        void OnGameDestroy();
    }
}
