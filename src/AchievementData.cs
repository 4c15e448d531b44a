/*
 * Copies an achievement's processor data and completion flag into a serializable record, and Apply
 * writes both back onto an achievement.
 */
using Game;

[System.Serializable]
public class AchievementData
{
    public float ProcessorData;
    public bool IsCompleted;

    public AchievementData(Achievement ach)
    {
        ProcessorData = ach.Processor.Data;
        IsCompleted = ach.IsCompleted;
    }

    public void Apply(Achievement ach)
    {
        ach.Processor.Data = ProcessorData;
        ach.IsCompleted = IsCompleted;
    }
}
