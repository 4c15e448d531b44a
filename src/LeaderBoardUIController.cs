/*
 * UI hook that asks the active leaderboard backend to show its board.
 */
using UnityEngine;
using UnityEngine.UI;
using Patterns.Portable.Singletons;
using Services.GooglePlayService;

public class LeaderBoardUIController : MonoBehaviour
{
    public void Open()
    {
        SingletonMono<LeaderBoardManager>.Instance.Behaviour.Display();
    }
}
