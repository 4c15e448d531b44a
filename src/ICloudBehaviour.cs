using SA.iOS.GameKit;

using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_IOS
#endif

internal class ICloudBehaviour : CloudBehaviour
{
    public override void SaveData(string saveKey, string data)
    {
        SaveData(saveKey, Encoding.Default.GetBytes(data));
    }

    public override void SaveData(string saveKey, int data)
    {
        SaveData(saveKey, BitConverter.GetBytes(data));
    }

    public override void SaveData(string saveKey, byte[] data)
    {

        ISN_GKLocalPlayer.SavedGame(saveKey, data, (result) => {
            if (result.IsSucceeded)
            {
                Debug.Log(result.SavedGame.Name);
                Debug.Log(result.SavedGame.DeviceName);
                Debug.Log(result.SavedGame.ModificationDate);
            }
            else
            {
                Debug.LogError("SavedGame is failed! With: " + result.Error.Code + " and description: " + result.Error.Message);
            }
        });
    }
    public override void LoadData(string key, Action<string, byte[]> callback)
    {
        
        Fetch(key, (game)=>{
            if (game == null)
            {
                if (callback != null)
                    callback(key, null);
                return;
            }
            LoadProcess(game, callback);
        });
    }

    void LoadProcess(ISN_GKSavedGame game, Action<string, byte[]> callback)
    {
        
        ISN_GKLocalPlayer.LoadGameData(game, (result) => {
            if (result.IsSucceeded)
            {
                if (callback != null)
                    callback(game.Name, result.BytesArrayData);
                Debug.Log("Loading game data is succeeded! StringData = " + result.StringData+ " byte array length "+ result.BytesArrayData.Length);
            }
            else
            {
                Debug.Log("Loading game data is failed! Error with code: " + result.Error.Code + " and description: " + result.Error.Message);
                if (callback != null)
                    callback(game.Name, null);
            }
        });

    }

    void Fetch(string name, Action<ISN_GKSavedGame> callback)
    {
        ISN_GKLocalPlayer.FetchSavedGames((result) =>
        {
            if (result.IsSucceeded)
            {
                Debug.Log("Loaded " + result.SavedGames.Count + " saved games");
                foreach (var item in result.SavedGames)
                {
                    if (item.Name==name && callback != null)
                    {
                        callback(item);
                        break;
                    }
                    Debug.Log(item.Name);
                    Debug.Log(item.DeviceName);
                    Debug.Log(item.ModificationDate);
                }
            }
            else
            {
                Debug.Log("Fetching saved games is failed! With: " + result.Error.Code + " and description: " + result.Error.Message);
                if (callback != null)
                    callback(null);
            }
        });
    }
}
