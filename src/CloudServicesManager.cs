/*
 * Wraps Google Play saved games in a singleton that lives across scenes. SaveData turns strings
 * and ints into bytes and writes them as a named snapshot. LoadData registers a one-shot callback
 * under a key and requests the snapshot with that name. Loaded snapshots and the winner of any
 * save conflict both pass through ProcessCloudSave, which finds the callback by snapshot title,
 * runs it and drops it. IsActive mirrors whether callbackActions still holds entries, and when the
 * list of available saves arrives, callbacks whose keys are not in it are discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Game.Character;
using Game.Character.PersonEquip;
using Game.DataBase;
using Patterns.SaveSystems;
using SA.Common.Pattern;
using Systems.Notification;
using Systems.TimeManager;
using UnityEngine;

public class CloudServicesManager : Patterns.Portable.Singletons.AutoMonoSingleton<CloudServicesManager>
{
    /// <summary>
    /// Raised on every IsActive assignment with the new value, even when the value does not change.
    /// </summary>
    public static Action<bool> OnStateChanged;
    private bool _isActive;
    /// <summary>
    /// Created on the first save as a 1x1 texture and reused as the cover of every later snapshot.
    /// </summary>
    private Texture2D _snapshotCover;

    /// <summary>
    /// Pending load callbacks keyed by save name; an entry leaves after running once, or when its
    /// key is missing from the available saves.
    /// </summary>
    public Dictionary<string, Action<GP_Snapshot>> callbackActions = new Dictionary<string, Action<GP_Snapshot>>();

    #region Interface    

    public override bool DontDestroy { get { return true; } }

    /// <summary>
    /// Follows the Google Play connection, so saves silently do nothing and loads only log a
    /// warning while disconnected.
    /// </summary>
    public bool IsInitialized { get { return Singleton<GooglePlayConnection>.Instance.IsConnected; } }

    public bool IsActive
    {
        get { return _isActive; }
        set
        {
            _isActive = value;
            if (OnStateChanged != null)
                OnStateChanged(_isActive);
        }
    }


    #endregion

    #region Saving

    public void SaveData(string saveKey, string data)
    {
        Debug.Log("[CloudSaver] -> " + saveKey + " " + data);
        // Encoding.Default depends on the platform, so the reading side must decode with the same
        // encoding.
        SaveData(saveKey, Encoding.Default.GetBytes(data));
    }

    public void SaveData(string saveKey, int data)
    {
        // BitConverter gives four bytes in machine byte order, e.g. 1 becomes 01 00 00 00 on a
        // little-endian device.
        SaveData(saveKey, BitConverter.GetBytes(data));
    }

    public void SaveData(string saveKey, byte[] data)
    {
        if (!IsInitialized) return;
        Debug.Log("[CloudServicesManager] -> SaveData " + saveKey);
        SA_StatusBar.text = "New  Game SaveGameFiles Requested, Creating new save..";
        string desc = "Modified: " +  TimeManager.CurrentDateTime.ToString("MM/dd/yyyy H:mm:ss");
        if (_snapshotCover == null) _snapshotCover = new Texture2D(1, 1);

        // The key becomes the snapshot name, and loads match callbacks by snapshot title, so the
        // two must be equal for a callback to be found.
        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(saveKey, desc, _snapshotCover, data, 0);
    }

    private void ListenGameSaveResult(GP_SpanshotLoadResult result)
    {

        if (result.IsSucceeded)
        {
            SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
        }
        else
        {
            SA_StatusBar.text = "Games Save Failed";
        }

    }

    private void OnEnable()
    {
        // These are static events, so the handlers are removed in OnDisable to keep a disabled
        // instance from receiving results.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ListenGameSaveResult;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += KeyLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ResolveConflicts;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ListenAvailableKeysLoaded;
    }



    void OnDisable()
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ListenGameSaveResult;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= KeyLoaded;
        GooglePlaySavedGamesManager.ActionConflict -= ResolveConflicts;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ListenAvailableKeysLoaded;
    }


    private void ResolveConflicts(GP_SnapshotConflict obj)
    {
        // Keeps the copy modified later; on equal timestamps obj.Snapshot wins because the
        // comparison is strict.
        GP_Snapshot snapshot = obj.ConflictingSnapshot.meta.LastModifiedTimestamp
                               > obj.Snapshot.meta.LastModifiedTimestamp
            ? obj.ConflictingSnapshot
            : obj.Snapshot;
        Debug.Log("[CloudServicesManager] -> Resolve Conflict : " + snapshot.meta.Title + snapshot.meta.Description);
        obj.Resolve(snapshot);
        // The chosen snapshot is also fed to ProcessCloudSave so a callback waiting on its key
        // receives it.
        ProcessCloudSave(snapshot);

    }
    #endregion

    #region Loading

    public void ClearCallbacks()
    {
        callbackActions.Clear();
        // Always ends false here, which still raises OnStateChanged.
        IsActive = callbackActions.Count > 0;
    }

    public void LoadData(string key, Action<GP_Snapshot> callback = null)
    {
        if (!IsInitialized)
        {
            Debug.LogWarning("[CloudServicesManager] -> Disconnected! Cant Load Key: " + key);
            return;
        }
        Debug.Log("[CloudServicesManager] -> Loading Saved Games... " + key);

        // A null callback still triggers the load, whose result is then only logged; a second
        // callback for a key already pending is ignored and the first is kept.
        if (callback != null && !callbackActions.ContainsKey(key))
        {
            callbackActions.Add(key, callback);
            IsActive = callbackActions.Count > 0;
        }
        Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(key);
    }

    private void KeyLoaded(GP_SpanshotLoadResult result)
    {
        Debug.Log("[CloudServicesManager] KeyLoaded: " + result.Message);
        // A failed load leaves its callback registered until the available-saves check or
        // ClearCallbacks removes it.
        if (!result.IsSucceeded) return;
        ProcessCloudSave(result.Snapshot);
    }



    private void ProcessCloudSave(GP_Snapshot snapshot)
    {
        Debug.Log("[CloudServicesManager] ProcessCloudSave : " + snapshot.meta.Title);

        string key = snapshot.meta.Title;

        if (callbackActions.ContainsKey(key))
        {
            callbackActions[key](snapshot);
            // Removal after the call makes each callback one-shot, so loading the same key again
            // needs a new registration.
            callbackActions.Remove(key);
            IsActive = callbackActions.Count > 0;
        }
        else { Debug.Log("[CloudServicesManager] -> ProcessCloudSave : Action Not Found: " + key); }
    }

    #endregion

    #region Availability
    public bool HasData(string saveKey) //called after ListenAvailableSavedGamesLoaded
    {
        // With an empty list this starts a fetch and reports false even if the save exists; a
        // correct answer needs the list filled first.
        if (Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count == 0)
        {
            LoadAvalibleData();
            return false;
        }

        return Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Any(x => x.Title == saveKey);
    }

    public void LoadAvalibleData()
    {
        if (!IsInitialized) return;
        Debug.Log("[CloudServicesManager] -> LoadAvailableSavedGames... ");
        if (Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count == 0)
            Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
    }

    private void ListenAvailableKeysLoaded(GooglePlayResult res)
    {
        if (res.IsSucceeded)
        {
            // Keys are gathered first because removing entries while enumerating a Dictionary
            // throws InvalidOperationException.
            List<string> killiosKlilisos = new List<string>();
            foreach (var callbackForDeleting in callbackActions)
            {
                // If the fetched list is empty, HasData returns false for every key and requests
                // the list again, so all pending callbacks are dropped.
                if (!HasData(callbackForDeleting.Key))
                {
                    killiosKlilisos.Add(callbackForDeleting.Key);
                }
            }

            foreach (var kk in killiosKlilisos)
            {
                Debug.Log("[CloudServicesManager] Key Not Avaible: " + kk);
                callbackActions.Remove(kk);
                IsActive = callbackActions.Count > 0;
            }

        }
        else
        {
            // A failed fetch keeps every pending callback and only shows an Android dialog.
            AndroidMessage.Create("Warning!", "Cant reach the server.");
        }
    }

    #endregion

    [ContextMenu("SwapActive")]
    void SwapActive()
    {
        // Flips the flag and fires OnStateChanged without touching the pending callbacks.
        IsActive = !IsActive;
    }
}
