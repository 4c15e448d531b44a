// Stand-in for Stans Assets Android Native's Google Play games clients: nobody is ever signed in, so every request fails.
using System;
using SA.Android.GMS.Common;
using SA.Foundation.Templates;

namespace SA.Android.GMS.Games
{
    public static class AN_Games
    {
        public static AN_SnapshotsClient GetSnapshotsClient() => new AN_SnapshotsClient();
        public static AN_PlayersClient GetPlayersClient() => new AN_PlayersClient();
    }

    public class AN_SnapshotsClient
    {
        public enum ResolutionPolicy { LastKnownGood }

        /// <summary>No snapshot exists in this cloud, and none can be created without sign-in.</summary>
        public void Open(string name, bool createIfNotFound, ResolutionPolicy policy, Action<AN_LinkedObjectResult<AN_Snapshot>> callback)
        {
            // The callback runs at once, inside Open, whereas the Android Native plugin answers
            // later, when the Google Play call completes; callers get the error before Open
            // returns.
            callback?.Invoke(new AN_LinkedObjectResult<AN_Snapshot>(AN_Errors.SnapshotNotFound(name)));
        }

        public void CommitAndClose(AN_Snapshot snapshot, AN_SnapshotMetadataChange change, Action<SA_Result> callback)
        {
            callback?.Invoke(new SA_Result(AN_Errors.SignInRequired));
        }

        public void DiscardAndClose(AN_Snapshot snapshot, Action<SA_Result> callback)
        {
            callback?.Invoke(new SA_Result(AN_Errors.SignInRequired));
        }

        public void ShowSelectSnapshotIntent(string title, bool allowAddButton, bool allowDelete, int maxSnapshots, Action<SA_Result> callback)
        {
            callback?.Invoke(new SA_Result(AN_Errors.SignInRequired));
        }
    }

    public class AN_PlayersClient
    {
        public void GetCurrentPlayer(Action<AN_LinkedObjectResult<AN_Player>> callback)
        {
            callback?.Invoke(new AN_LinkedObjectResult<AN_Player>(AN_Errors.SignInRequired));
        }
    }
}
