namespace Systems.SoundSystem
{
    /// <summary>
    /// A box in the world with the ambience that plays inside it.
    /// </summary>
    public class SoundZone : GameZone
    {
        public AmbientSoundType Type;
    }
}
