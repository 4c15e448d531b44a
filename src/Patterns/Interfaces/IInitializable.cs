namespace Patterns.Interfaces
{
    /// <summary>
    /// Something that is set up by an explicit call rather than by its constructor.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>
    /// Something that is set up with data, e.g. a module with its entity or a component with its
    /// balance record.
    /// </summary>
    public interface IInitializable<T>
    {
        void Initialize(T data);
    }
}
