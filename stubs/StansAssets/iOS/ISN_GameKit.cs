// Stand-in for Stans Assets iOS Native's SA.iOS.GameKit local player and saved games: Game Center never authenticates, so saved games fail.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;

namespace SA.iOS.GameKit
{
    /// <summary>
    /// Each static method answers at once through its callback with an error and Authenticated is
    /// always false, unlike Game Center, where the player can sign in and saved games can be saved,
    /// listed and loaded.
    /// </summary>
    public class ISN_GKSavedGame
    {
        public string Name { get; }
        public string DeviceName { get; }
        public DateTime ModificationDate { get; }
    }

    public class ISN_GKSavedGameSaveResult : SA_Result
    {
        public ISN_GKSavedGameSaveResult(SA_Error error) : base(error) { }

        public ISN_GKSavedGame SavedGame { get; }
    }

    public class ISN_GKSavedGameFetchResult : SA_Result
    {
        public ISN_GKSavedGameFetchResult(SA_Error error) : base(error) { }

        public List<ISN_GKSavedGame> SavedGames { get; } = new List<ISN_GKSavedGame>();
    }

    public class ISN_GKSavedGameLoadResult : SA_Result
    {
        public ISN_GKSavedGameLoadResult(SA_Error error) : base(error) { }

        public byte[] BytesArrayData { get; } = Array.Empty<byte>();
        public string StringData => System.Text.Encoding.UTF8.GetString(BytesArrayData);
    }

    public class ISN_GKLocalPlayer
    {
        private static readonly ISN_GKLocalPlayer _localPlayer = new ISN_GKLocalPlayer();

        private static SA_Error NotAuthenticated => new SA_Error(6, "The local player is not authenticated in Game Center.");

        public static ISN_GKLocalPlayer LocalPlayer => _localPlayer;

        public bool Authenticated => false;

        public static void Authenticate(Action<SA_Result> callback)
        {
            callback?.Invoke(new SA_Result(NotAuthenticated));
        }

        public static void SavedGame(string name, byte[] data, Action<ISN_GKSavedGameSaveResult> callback)
        {
            callback?.Invoke(new ISN_GKSavedGameSaveResult(NotAuthenticated));
        }

        public static void FetchSavedGames(Action<ISN_GKSavedGameFetchResult> callback)
        {
            callback?.Invoke(new ISN_GKSavedGameFetchResult(NotAuthenticated));
        }

        public static void LoadGameData(ISN_GKSavedGame game, Action<ISN_GKSavedGameLoadResult> callback)
        {
            callback?.Invoke(new ISN_GKSavedGameLoadResult(new SA_Error(4000, "Saved game not found: " + game?.Name)));
        }
    }
}
