/*
 * Base for platform leaderboard backends, run as a module of LeaderBoardManager; subclasses
 * implement setup, showing the board and score submission.
 */
using Patterns.Interfaces;
using Patterns.Modularity;

public abstract class AbstractLeaderBoardBehaviour : Module<LeaderBoardManager>, IInitializable
{
    public AbstractLeaderBoardBehaviour(LeaderBoardManager entity) : base(entity)
    {
    }


    public abstract void Initialize();
    public abstract void Display();
    public abstract void Submit(string leaderboardName, long score, string tag);
}
