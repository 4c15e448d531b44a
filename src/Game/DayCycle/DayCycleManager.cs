using System;
using Patterns.Portable.Singletons;
using UnityEngine;
using Weather;
using Weather.SimpleParticles;
using Weather.SimpleWeather;

/// <summary>
/// Game clock of the island: DayCycle runs from 0 to DayLength seconds and wraps to a new day.
/// Each frame it advances by game time and drives every weather component with the day's
/// progress; CurrentWeather sets the weather all weather effects fade toward.
/// </summary>
public class DayCycleManager : SingletonMono<DayCycleManager>
{
    /// <summary>
    /// Seconds of one in-game day.
    /// </summary>
    public float DayLength = 1440f;

    [SerializeField]
    private WeatherType _weather = WeatherType.Clear;

    public DayCycleValue DayCycle;

    public static event Action<int> OnNewDay;

    private AbstractWeatherComponent[] _components = new AbstractWeatherComponent[0];
    private float _refreshTime = float.MinValue;
    private const float RefreshRate = 2f;

    public WeatherType CurrentWeather
    {
        get => _weather;
        set
        {
            _weather = value;
            foreach (var effect in FindObjectsOfType<AbstractWeatherEffect>())
            {
                effect.WeatherType = value;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (DayCycle == null || DayCycle.MaxValue <= 0)
        {
            DayCycle = new DayCycleValue(DayLength);
        }
        DayCycle.OnNewDay += RaiseNewDay;
    }

    private void RaiseNewDay(int day)
    {
        OnNewDay?.Invoke(day);
    }

    private void Update()
    {
        DayCycle.AddUnclamped(Time.deltaTime);

        // Weather components come and go with scenes, so the list is refreshed now and then.
        if (Time.time - _refreshTime > RefreshRate)
        {
            _refreshTime = Time.time;
            _components = FindObjectsOfType<AbstractWeatherComponent>();
        }

        float progress = DayCycle.Percents;
        foreach (var component in _components)
        {
            if (component == null || !component.isActiveAndEnabled)
            {
                continue;
            }
            component.UpdateComponent(progress);
            component.UpdateShaderProperties();
        }
    }

    /// <summary>
    /// Time of day in seconds within 0..MaxValue. Adding past the end wraps into the next day,
    /// counting Days; Percents is the position within the current day.
    /// </summary>
    [Serializable]
    public class DayCycleValue
    {
        public float MinValue;
        public float MaxValue;
        public int Days;

        [SerializeField]
        private float _currentValue;

        public event Action<int> OnNewDay;

        public DayCycleValue(float length)
        {
            MinValue = 0;
            MaxValue = length;
        }

        public float CurrentValue
        {
            get => _currentValue;
            set => _currentValue = Mathf.Clamp(value, MinValue, MaxValue);
        }

        public float Percents
        {
            get => MaxValue > MinValue ? (_currentValue - MinValue) / (MaxValue - MinValue) : 0f;
            set => CurrentValue = MinValue + Mathf.Clamp01(value) * (MaxValue - MinValue);
        }

        /// <summary>
        /// Moves the clock by seconds (negative goes back), wrapping through midnight.
        /// </summary>
        public void AddUnclamped(float seconds)
        {
            float length = MaxValue - MinValue;
            if (length <= 0)
            {
                return;
            }
            float value = _currentValue - MinValue + seconds;
            int days = Mathf.FloorToInt(value / length);
            _currentValue = MinValue + (value - days * length);
            if (days > 0)
            {
                Days += days;
                OnNewDay?.Invoke(Days);
            }
        }
    }
}
