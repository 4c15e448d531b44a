using System;

/// <summary>
/// A goal of the player; its processor counts the progress towards it.
/// </summary>
[Serializable]
public class Achievement
{
    public string Id;
    public AchievementProcessor Processor = new AchievementProcessor();
    public bool IsCompleted;

    public Achievement()
    {
    }

    public Achievement(string id, float target)
    {
        Id = id;
        Processor = new AchievementProcessor { Target = target };
    }

    /// <summary>
    /// Adds progress and completes the achievement once the target is reached.
    /// </summary>
    public void AddProgress(float value)
    {
        if (IsCompleted)
        {
            return;
        }
        Processor.Data += value;
        IsCompleted = Processor.IsReached;
    }
}

/// <summary>
/// Progress of an achievement: Data grows towards Target.
/// </summary>
[Serializable]
public class AchievementProcessor
{
    public float Data;
    public float Target = 1f;

    public bool IsReached
    {
        get { return Data >= Target; }
    }
}
