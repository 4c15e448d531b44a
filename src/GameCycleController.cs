using UnityEngine;

/// <summary>
/// Each frame, samples the curve at the day cycle's progress and treats any positive value as day.
/// The Event fires only when the flag changes, and only if an Event is assigned.
/// </summary>
public class GameCycleController : MonoBehaviour
{
    public DayCycleManager Cycle;
    public AnimationCurve CycleCurve;
    public SciptableObjects.ScriptableEvents.ScriptableEventBool Event;

    [SerializeField]
    private bool _isDay;

    public bool IsDay {
        get => _isDay;
        set {
            if (_isDay != value && Event)
            {
                Event.Invoke(value);
            }

            _isDay = value;
        }
    }
    
    public void Update()
    {
        IsDay = CycleCurve.Evaluate(Cycle.DayCycle.Percents) > 0;
    }
}
