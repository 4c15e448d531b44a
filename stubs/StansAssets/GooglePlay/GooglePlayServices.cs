// Stand-in for Android Native's Google Play connection, player and saved-games managers: sign-in never connects and the cloud holds no snapshot.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public bool IsConnected => false;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    /// <summary>Raised when the signed-in player's data arrives; with no sign-in it never is.</summary>
    public static event Action<GooglePlayerTemplate> OnPlayerDataRecived;

    /// <summary>The signed-in account; empty while nobody is signed in.</summary>
    public string currentAccount => string.Empty;
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    private const string NOT_CONNECTED = "Not connected to Google Play: sign-in required.";

    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    public List<GP_SnapshotMeta> AvailableGameSaves { get; } = new List<GP_SnapshotMeta>();

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
    {
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(NOT_CONNECTED));
    }

    public void LoadSpanshotByName(string name)
    {
        ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult("Snapshot not found: " + name));
    }

    public void LoadAvailableSavedGames()
    {
        ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(false, NOT_CONNECTED));
    }
}
