/// <summary>
/// iOS leaderboard backend that inherits every no-op member from DummyLeaderBoardBehaviour.
/// </summary>
internal class IPhoneLeaderBoardBehaviour : DummyLeaderBoardBehaviour
{
    public IPhoneLeaderBoardBehaviour(LeaderBoardManager entity) : base(entity)
    {
    }
}
