using Patterns.Interfaces;

namespace Patterns.SaveSystems.Interfaces
{
    /// <summary>
    /// An object with a lasting id that keys its saved state. Initialize assigns the id.
    /// </summary>
    public interface IInstanceSave : IInitializable
    {
        int HandlerId { get; set; }

        string Scene { get; }

        /// <summary>
        /// Scene name followed by the id.
        /// </summary>
        string FullKey { get; }
    }
}
