namespace Game.Environment.Effector
{
    /// <summary>
    /// A visual effect on an object that can be switched on and off.
    /// </summary>
    public interface IVisualEffector
    {
        void SetActive(bool state);
    }
}
