using System;
using Patterns.RangedFloat;
using UnityEngine;

/// <summary>
/// A ranged value kept in an asset, so a player stat and the UI bar that shows it can share it.
/// Assigning a new Metric raises OnMetricInitialized, so listeners move to the new value.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/Metrics/SerializedMetric")]
public class SerializedMetric : ScriptableObject
{
    [SerializeField]
    private RangedFloatValue _metric = new RangedFloatValue(0, 100, 100);

    public event Action OnMetricInitialized;

    public RangedFloatValue Metric
    {
        get { return _metric; }
        set
        {
            _metric = value;
            OnMetricInitialized?.Invoke();
        }
    }
}

/// <summary>
/// A metric that also tells when it is low, below LowPercents of its range.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObjects/Metrics/SerializedAdvancedMetric")]
public class SerializedAdvancedMetric : SerializedMetric
{
    public float LowPercents = 0.25f;

    public bool IsLow
    {
        get { return Metric != null && Metric.Percents <= LowPercents; }
    }
}
