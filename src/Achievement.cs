using System;

/// <summary>
/// A goal of the player; its processor counts the progress towards it.
/// </summary>
[Serializable]
public class Achievement
{
    public AchievementProcessor Processor = new AchievementProcessor();
    public bool IsCompleted;
}

/// <summary>
/// Progress of an achievement.
/// </summary>
[Serializable]
public class AchievementProcessor
{
    public float Data;
}
