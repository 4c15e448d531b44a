using Patterns.Interfaces;

namespace Patterns.Modularity
{
    /// <summary>
    /// A module bound to the entity it works for.
    /// </summary>
    public interface IModule<T>
    {
        T Entity { get; }
    }

    /// <summary>
    /// A module that is given its entity through Initialize.
    /// </summary>
    public interface IInitializableModule<T> : IModule<T>, IInitializable<T>
    {
    }
}
