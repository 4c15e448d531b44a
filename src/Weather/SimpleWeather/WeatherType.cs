namespace Weather.SimpleWeather
{
    /// <summary>
    /// Weather the fog, cloud and particle effects fade toward.
    /// </summary>
    public enum WeatherType
    {
        Clear = 0,
        Cloudy = 1,
        LightRain = 2,
        HeavyRain = 3,
        Foggy = 4
    }
}
