using Patterns.RangedFloat;

namespace Game.Character.PlayerStats.Interfaces.Stats
{
    /// <summary>
    /// Something with a health value that effects can raise or lower.
    /// </summary>
    public interface IHealth
    {
        RangedFloatValue Health { get; }
    }
}
