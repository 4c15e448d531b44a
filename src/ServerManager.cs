/*
 * Builds download addresses for assets. ActiveServer points into the Android application's
 * packaged assets. The two helpers fetch a storage object's metadata JSON, read its download token
 * and hand back the direct media URL. GetDownloadingURLAsync runs the fetch as a coroutine on the
 * singleton instance, while GetDownloadingUrlEnum yields it so the caller's coroutine waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Patterns.Portable.Singletons;
using Patterns.SaveSystems;
using System;

public class ServerManager : SingletonMono<ServerManager>
{
    public const string OS = "Android";
    public const string BUNDLE_INDIFICATOR = "com.brilavioltd.survival.clans";

    /// <summary>
    /// ActiveServer starts with a fixed prefix and is never empty, so this comes down to
    /// GlobalSaveId differing from 99.
    /// </summary>
    public static bool IsInited { get { return !string.IsNullOrEmpty(ActiveServer) && SaveController.GlobalSaveId != 99; } }

    [ContextMenu("Debug")]
    public void ToConsole()
    {
        Debug.Log("[ServerManager] IsInitialized " + IsInited);
        Debug.Log("[ServerManager] ActiveServer " + ActiveServer);
    }

    /// <summary>
    /// A jar:file URL into the assets folder inside the package, built from Application.dataPath.
    /// </summary>
    public static string ActiveServer { get { return "jar:file://" + Application.dataPath + "!/assets/"; } }

    public static string ApplicationSpecifiedPath => ActiveServer;

    public static void GetDownloadingURLAsync(string filePath,
        Action<string> OnFinalPath,
        Action<float> progress = null,
        Action<string> error = null)
    {
        // Needs a live ServerManager instance to host the coroutine.
        SingletonMono<ServerManager>.Instance.StartCoroutine
            (Patterns.Base.WWWLoad(filePath, progress, error,
            (data) =>
            {
                try
                {
                    var ltFirebaseInfo = JsonUtility.FromJson<FirebaseStorageMetadata>(data);
                    // E.g. filePath ".../o/a.bundle" with downloadTokens "t1" gives
                    // ".../o/a.bundle?alt=media&token=t1".
                    OnFinalPath(filePath + "?alt=media&token=" + ltFirebaseInfo.downloadTokens);
                }
                catch
                {
                    // The catch also traps exceptions thrown inside OnFinalPath, which are then
                    // reported as unreadable metadata.
                    if (string.IsNullOrEmpty(data))
                    {
                        Debug.LogError("[BundlesLoader] -> Data Lost!");
                    }
                    else
                    {
                        Debug.LogError("[BundlesLoader] -> Data damaged! \n" + data);
                    }
                    if (error != null) error("[BundlesLoader] -> Metadata could not be read: " + filePath);
                }
            }));
    }

    public static IEnumerator GetDownloadingUrlEnum(
        string filePath,
        Action<string> OnFinalPath,
        Action<float> progress = null,
        Action<string> error = null)
    {
        // A default reporter is installed so the catch below can call error without a null check.
        if (error == null) error = (e) =>
        {
            Debug.LogError(e);
            Debug.LogError(filePath);
        };
        yield return Patterns.Base.WWWLoad(filePath, progress, error,
            (data) =>
            {
                try
                {
                    var ltFirebaseInfo = JsonUtility.FromJson<FirebaseStorageMetadata>(data);
                    OnFinalPath(filePath + "?alt=media&token=" + ltFirebaseInfo.downloadTokens);
                }
                catch
                {
                    if (string.IsNullOrEmpty(data))
                    {
                        Debug.LogError("[BundlesLoader] -> Data Lost!");
                    }
                    else
                    {
                        Debug.LogError("[BundlesLoader] -> Data damaged! \n" + data);
                    }
                    error("[BundlesLoader] -> Metadata could not be read: " + filePath);
                }

            });
    }

    /// <summary>
    /// Any id except 99 makes IsInited true.
    /// </summary>
    public void Initialize(int id)
    {
        SaveController.GlobalSaveId = id;
    }
}

/// <summary>
/// Field names match the metadata JSON keys because JsonUtility maps public fields by name; only
/// downloadTokens is read here.
/// </summary>
[Serializable]
public class FirebaseStorageMetadata
{
    public string name;
    public string bucket;
    public string generation;
    public string metageneration;
    public string contentType;
    public string timeCreated;
    public string updated;
    public string storageClass;
    public string size;
    public string md5Hash;
    public string contentEncoding;
    public string contentDisposition;
    public string crc32c;
    public string etag;
    public string downloadTokens;
}
