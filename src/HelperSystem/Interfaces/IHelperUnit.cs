using HelperSystem.Data;

namespace HelperSystem.Interfaces
{
    /// <summary>
    /// Anything tied to one helper message: its condition, its action and its configuration.
    /// </summary>
    public interface IHelperUnit
    {
        HelperMessageType HelperMessageId { get; }
    }
}
