using Services.GooglePlayService;
using UnityEngine;

#if UNITY_ANDROID
using SA.Android.Content;
using SA.Android.Utilities;
using SA.Android.GMS.Games;
using SA.Android.GMS.Common;
using SA.Android.App;
using Patterns.Portable.Singletons;
#endif

internal class AndroidLeaderBoardBehaviour : DummyLeaderBoardBehaviour
{
    public AndroidLeaderBoardBehaviour(LeaderBoardManager entity) : base(entity)
    {
    }

#if (!UNITY_ANDROID || UNITY_EDITOR)
#else
    public override void Display()
    {
        if (!SingletonMono<AuthenticationManager>.Instance.Behaviour.IsConnected)
        {
            if (Entity.CanCallAuth)
                SingletonMono<AuthenticationManager>.Instance.Behaviour.Connect();
            return;
        }

        AN_LeaderboardsClient client = AN_Games.GetLeaderboardsClient();
        client.GetAllLeaderboardsIntent((result) =>
        {
            if (result.IsSucceeded)
            {
                AN_Intent intent = result.Intent;

                var proxy = new AN_ProxyActivity();
                proxy.StartActivityForResult(intent, (intentResult) =>
                {
                    proxy.Finish();
                });
            }
            else
            {
                Debug.Log("Failed to Get leaderboards Intent " + result.Error.FullMessage);
            }


        });
    }

    public override void Submit(string leaderboardName, long score, string tag)
    {
        if (!SingletonMono<AuthenticationManager>.Instance.Behaviour.IsConnected)
        {
            return;
        }
        AN_LeaderboardsClient client = AN_Games.GetLeaderboardsClient();


        Debug.Log("SubmitScoreImmediate : " + tag + " : " + score);
        client.SubmitScoreImmediate(leaderboardName, score, tag, (result) =>
        {
            Debug.Log("SubmitScoreImmediate callback " + result.IsSucceeded);
            if (result.IsSucceeded)
            {
                AN_ScoreSubmissionData scoreSubmissionData = result.Data;
                AN_Logger.Log("SubmitScoreImmediate completed");
                AN_Logger.Log("scoreSubmissionData.PlayerId: " + scoreSubmissionData.PlayerId);
                AN_Logger.Log("scoreSubmissionData.LeaderboardId: " + scoreSubmissionData.LeaderboardId);

                AN_Leaderboard.TimeSpan[] timeSpans = (AN_Leaderboard.TimeSpan[])System.Enum.GetValues(typeof(AN_Leaderboard.TimeSpan));
                foreach (AN_Leaderboard.TimeSpan ts in timeSpans)
                {
                    AN_ScoreSubmissionData.Result scoreResult = scoreSubmissionData.GetScoreResult(ts);
                    AN_Logger.Log("scoreSubmissionData.FormattedScore: " + scoreResult.FormattedScore);
                    AN_Logger.Log("scoreSubmissionData.NewBest: " + scoreResult.NewBest);
                    AN_Logger.Log("scoreSubmissionData.RawScore: " + scoreResult.RawScore);
                    AN_Logger.Log("scoreSubmissionData.ScoreTag: " + scoreResult.ScoreTag);
                }
            }
            else
            {
                AN_Logger.Log("Failed to Submit Score Immediate " + result.Error.FullMessage);
            }
        });
    }
#endif
}
