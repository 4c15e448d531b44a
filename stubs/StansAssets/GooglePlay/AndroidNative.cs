// Stand-in for Android Native's popups, toasts, utilities and status bar (global namespace): recorded and logged, nothing is shown.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidMessage
{
    private static readonly List<AndroidMessage> _shown = new List<AndroidMessage>();

    private AndroidMessage(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string Title { get; }
    public string Message { get; }

    public static AndroidMessage Create(string title, string message)
    {
        var popup = new AndroidMessage(title, message);
        _shown.Add(popup);
        Debug.Log("[AndroidMessage] " + title + ": " + message);
        return popup;
    }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    private readonly List<string> _toasts = new List<string>();

    public void ShowToastNotification(string text)
    {
        _toasts.Add(text);
        Debug.Log("[Toast] " + text);
    }
}

public static class AndroidNativeUtility
{
    /// <summary>The last store page asked for; no browser is opened.</summary>
    public static string LastOpenedUrl { get; private set; }

    public static void OpenAppRatingPage(string url)
    {
        LastOpenedUrl = url;
        Debug.Log("[AndroidNativeUtility] OpenAppRatingPage " + url);
    }
}

public static class SA_StatusBar
{
    public static string text { get; set; }
}
