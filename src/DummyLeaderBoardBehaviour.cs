/*
 * Leaderboard backend that only logs a warning when created; the platform backends inherit it and
 * override just the members they support.
 */
using UnityEngine;

internal class DummyLeaderBoardBehaviour : AbstractLeaderBoardBehaviour
{
    public DummyLeaderBoardBehaviour(LeaderBoardManager entity) : base(entity)
    {
        Debug.LogWarning("DummyLeaderBoardBehaviour Created");
    }

    public override void Display()
    {
    }

    public override void Initialize()
    {
    }

    public override void Submit(string leaderboardName, long score, string tag)
    {
    }
}
