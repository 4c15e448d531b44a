namespace Systems.SoundSystem
{
    /// <summary>
    /// Kind of place the player is in; sound zones carry one and the sound machines play the
    /// ambience set up for it.
    /// </summary>
    public enum AmbientSoundType
    {
        None,
        Beach,
        Forest,
        Jungle,
        Mountains,
        Cave,
        Ocean
    }
}
