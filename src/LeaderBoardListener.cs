/*
 * Sends each high score raised by a scriptable int event to the leaderboard backend, subscribing
 * while the component is enabled and unsubscribing when it is disabled.
 */
using Patterns.Modularity;
using UnityEngine;
using Services.GooglePlayService;
using SciptableObjects.ScriptableEvents;
using Patterns.Portable.Singletons;

public class LeaderBoardListener : MonoModule<LeaderBoardManager>
{

    public IntScriptableEvent OnHightScoreChanged;

    void OnEnable()
    {
        OnHightScoreChanged.OnExecute += SendHightScore;
    }

    void OnDisable()
    {
        OnHightScoreChanged.OnExecute -= SendHightScore;
    }

    void SendHightScore(int score)
    {
        // The int score widens to long for Submit, and the first access to Behaviour creates and
        // initializes the backend.
        SingletonMono<LeaderBoardManager>.Instance.Behaviour.Submit("YOUR_LEADERBOARD_ID", score, "leaderboard_high_score");
    }

}
