namespace Patterns.Interfaces
{
    /// <summary>
    /// Something that can be switched on and off.
    /// </summary>
    public interface IActivatable
    {
        void SetActive(bool state);
    }
}
