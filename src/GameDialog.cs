/*
 * Loads the "ErrorScene" additively on demand and keeps one GameDialog as a static singleton that
 * shows a small dialog and maps error kinds to titles and messages. CreateInstance runs the load
 * as a coroutine on the caller's behaviour. Awake registers the first GameDialog and hides both
 * dialogs, and Instance falls back to a scene search. GetTitle and GetMessage share one lookup
 * table keyed by ErrorType.
 */
using Patterns;
using Patterns;
using Patterns.Portable.UI.UIController;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameDialog : UIController
{
    [SerializeField]
    static GameDialog _instance;
    /// <summary>
    /// Non-null while a load runs, so CreateInstance cannot start a second load before the first
    /// ends.
    /// </summary>
    static IEnumerator _creating;

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// Does nothing when an instance exists or a load is pending; the onComplete of such an ignored
    /// call never runs.
    /// </summary>
    public static void CreateInstance(MonoBehaviour hand, Action onComplete = null)
    {
        if (!HasInstance && _creating == null)
        {
            _creating = Creating(onComplete);
            hand.StartCoroutine(_creating);
        }
    }


    static IEnumerator Creating(Action onComplete)
    {
        var operation = SceneManager.LoadSceneAsync("ErrorScene", LoadSceneMode.Additive);
        yield return operation;
        // Two extra frames after the load give the new scene's objects time to start before
        // onComplete fires.
        yield return null;
        yield return null;
        if (onComplete != null)
        {
            onComplete();
        }
        // Cleared only after onComplete, so a CreateInstance call made inside onComplete is still
        // ignored.
        _creating = null;
    }

    public static GameDialog Instance
    { 
        get
        {
            // Finds nothing and returns null until a GameDialog exists, for example before the
            // scene load completes.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameDialog>();
            }
            return _instance;
        }        
    }

    public enum Size { Large,Small};

    public GameDialogUIConroller _smallDialog, _largeDialog;


    void Awake()
    {
        // The first instance wins; a later one hides its dialogs but is never registered.
        if (!HasInstance)
        {
            _instance = this;
        }

        _smallDialog.SetActive(false);
        _largeDialog.SetActive(false);
    }

    public GameDialogUIConroller GetDialog(Size size)
    {
        switch (size)
        {
            case Size.Large:
                return _largeDialog;                
            case Size.Small:
                return _smallDialog;                
        }

        // Reached only for values outside the two members, such as a cast integer.
        Debug.LogWarning("Not Found!");
        return null;
    }

    /// <summary>
    /// Always uses the small dialog, whatever the text length.
    /// </summary>
    public void DisplayDialog(string title, string message, UnityAction action = null, UnityAction canselAction = null)
    {
        _smallDialog.SetActive(true);
        _smallDialog.SetError(title, message);
        _smallDialog.SetActions(action, canselAction);
    }

    public enum ErrorType
    {
        CantSleep, 
        CraftFail,
        Fishing,
        NotEnoughtMoney,
        CantPlace,
        EmptyCraftRecepie,
        HookLosed,
        VideoFailed,
        ShopSure,
        CraftSkip,
        RewardNotReady,
        IslandLoad,
        ServicesNotConnected,
        NotEnoughtCrystalls
    }

    /// <summary>
    /// NotEnoughtCrystalls has no entry, so looking it up logs an error and yields a null message.
    /// </summary>
    Dictionary<ErrorType, string> errorString = new Dictionary<ErrorType, string>()
    {
        {ErrorType.CantSleep,         "You can sleep only at night."},
        {ErrorType.Fishing,           "You can't go fishing here." },
        {ErrorType.NotEnoughtMoney,   "Not enough money!" },
        {ErrorType.CantPlace,         "This object should be combined!" },
        {ErrorType.CraftFail,         "Not enough resources! Do you wanna get it? Ads will be shown!" },
        {ErrorType.EmptyCraftRecepie, "Select what you want to craft." },
        {ErrorType.HookLosed,         "Fishing failed. You lost a hook." },
        {ErrorType.VideoFailed,       "Video failed to load." },
        {ErrorType.ShopSure,          "Are you sure you want to buy this?" },
        {ErrorType.CraftSkip,         "Are you sure you want to spend 5 GOLD to skip?" },
        {ErrorType.RewardNotReady,    "Reward video not yet available." },
        {ErrorType.IslandLoad,        "Island was loaded." },
        {ErrorType.ServicesNotConnected, "Connect with your Google Play Services account to be able to make purchases." },
    };

    public string GetTitle(ErrorType error)
    {
        string message = null;
        errorString.TryGetValue(error, out message);
        // The lookup only reports a missing entry; the title is built from the enum name passed to
        // Base.InsertSymbol with a space, so it exists even without a message.
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError($"Cant Get Text By ErrorType: {error}");
        }

        return Base.InsertSymbol(error.ToString(), ' ');
    }

    public string GetMessage(ErrorType error)
    {
        string message = null;
        errorString.TryGetValue(error, out message);
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError($"Cant Get Text By ErrorType: {error}");
        }

        // Null after logging when the entry is missing, which DisplayDialog would pass on
        // unchanged.
        return message;
    }
}
