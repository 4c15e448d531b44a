namespace Patterns.SaveSystems.Interfaces
{
    /// <summary>
    /// A scene object that is saved as taken and comes back after its respawn time.
    /// </summary>
    public interface IRespawnable
    {
        bool Respawn { get; set; }

        float RespawnTime { get; set; }

        void Save(int saveId);

        void Load(int saveId);
    }
}
