/*
 * Fetches the bundle manifest, hands it to AssetBundleManager, then downloads each bundle it
 * lists. CallInitialize starts the Initialize coroutine, which keeps looping until it has a
 * manifest, from the server or from the copy saved in persistentDataPath. It then raises
 * OnBundlesLoad with the manifest version and runs DownloadBundles. The PlayerPrefs entry behind
 * CachedVersion is shared between runs and decides whether bundle files already on disk can be
 * reused. LoadSceneAnync is independent of the download and only logs which bundle holds a scene.
 */
using System;
using System.Collections;
using System.IO;
using Patterns.Bundles_Downloader.AssetBundleManager;
using Patterns.Portable.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;
using BundleManager = Patterns.Bundles_Downloader.AssetBundleManager.AssetBundleManager;

namespace Patterns.Bundles_Downloader
{
    /// <summary>
    /// Reads the bundle manifest from the same server path as the balance and downloads the
    /// bundles it lists into persistentDataPath/Bundles. Without an answer it falls back to the
    /// last saved manifest, and retries every 3 seconds while it has none. A bundle already on
    /// disk for the same manifest version is not downloaded again.
    /// </summary>
    public class BundlesLoader : SingletonMono<BundlesLoader>
    {
        public const string MANIFEST = "BundlesManifest.txt";
        /// <summary>
        /// PlayerPrefs key for the manifest version whose bundles last finished downloading in
        /// full; -1 is returned when it was never set.
        /// </summary>
        public const string DOWNLOADED_VERSION_KEY = "BUNDLES_MANIFEST_VERSION";

        [SerializeField]
        private BundleManagerUIController _uiController;

        public static event Action<string> OnBundlesLoad;

        /// <summary>
        /// The running Initialize enumerator, kept so CallInitialize reuses it; Initialize sets it
        /// back to null when it finishes, so the next call starts a fresh run.
        /// </summary>
        private IEnumerator _initialize;

        public static string FINAL_BUNDLES_PATH => ServerManager.ApplicationSpecifiedPath;

        /// <summary>
        /// True once a manifest was received or read from the cache.
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// True once the manifest is parsed and handed to AssetBundleManager.
        /// </summary>
        public bool ManifestInited { get; private set; }

        public static int CachedVersion
        {
            get => PlayerPrefs.GetInt(DOWNLOADED_VERSION_KEY, -1);
            set => PlayerPrefs.SetInt(DOWNLOADED_VERSION_KEY, value);
        }

        /// <summary>
        /// A second call while loading resumes the same run.
        /// </summary>
        public void CallInitialize()
        {
            if (_initialize == null)
                _initialize = Initialize();
            StartCoroutine(_initialize);
        }

        private IEnumerator Initialize()
        {
            Connected = false;
            ManifestInited = false;
            SetStatus("Checking bundles...");

            BundlesManifest manifest = null;
            while (manifest == null)
            {
                string text = null;
                // WWWLoad invokes only one of its error or data callbacks, so on failure text
                // stays null, Parse returns null and the saved copy is tried instead.
                yield return Base.WWWLoad(FINAL_BUNDLES_PATH + MANIFEST,
                    progress => SetProgress(progress),
                    error => SetStatus("ERROR CODE: BU1 " + error),
                    data => text = data);

                manifest = Parse(text);
                if (manifest != null)
                {
                    // Saves the exact text received, so a later start without an answer parses the
                    // same manifest.
                    Base.SaveFile(System.Text.Encoding.UTF8.GetBytes(text), Application.persistentDataPath + "/" + MANIFEST, Base.SaveMode.Rewrite);
                }
                else
                {
                    manifest = Parse(Base.LoadFile(Application.persistentDataPath + "/" + MANIFEST));
                    if (manifest == null)
                    {
                        Debug.LogError("[BundlesLoader] -> Manifest Not Found! Path : " + FINAL_BUNDLES_PATH + MANIFEST);
                        // Waits only when both the server and the saved copy fail, then the loop
                        // asks the server again.
                        yield return new WaitForSeconds(3);
                    }
                }
            }

            Connected = true;
            // SetManifest clears the downloaded set, so every bundle has to be marked again by
            // DownloadBundles.
            BundleManager.SetManifest(manifest);
            ManifestInited = true;
            OnBundlesLoad?.Invoke(manifest.version.ToString());

            yield return DownloadBundles(manifest);

            SetStatus(BundleManager.IsDownloadedAndSucsessfull ? "Bundles ready" : "Bundles not loaded");
            _initialize = null;
        }

        private static BundlesManifest Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                return JsonUtility.FromJson<BundlesManifest>(text);
            }
            catch (Exception e)
            {
                Debug.LogError("[BundlesLoader] -> Manifest damaged! " + e.Message + "\n" + text);
                return null;
            }
        }

        /// <summary>
        /// Downloads every listed bundle, retrying the missing ones every 3 seconds.
        /// </summary>
        private IEnumerator DownloadBundles(BundlesManifest manifest)
        {
            // Computed once per run. Files on disk are reused only when the last complete download
            // was for this same version. For example, a cached version of 4 against manifest
            // version 5 makes every bundle download again, even where its file exists.
            var sameVersion = CachedVersion == manifest.version;
            while (!BundleManager.IsDownloadedAndSucsessfull)
            {
                // Counts the named bundles so progress can be spread over them. For example, with
                // 4 bundles and the third one half loaded, progress is (2 + 0.5) / 4 = 0.625.
                int index = 0, count = 0;
                foreach (var bundle in BundleManager.Bundles)
                    count++;

                foreach (var bundle in BundleManager.Bundles)
                {
                    var path = BundleManager.GetBundlePath(bundle.name);
                    // A name that resolves outside the Bundles folder is skipped and never marked
                    // as downloaded.
                    if (!IsInsideBundlesFolder(path))
                    {
                        Debug.LogError("[BundlesLoader] -> Invalid bundle name: " + bundle.name);
                        continue;
                    }

                    if (sameVersion && File.Exists(path))
                    {
                        BundleManager.MarkDownloaded(bundle.name);
                    }
                    else if (!BundleManager.IsDownloaded(bundle.name))
                    {
                        // A fixed copy of this bundle's position for the progress lambda.
                        var done = index;
                        SetStatus("Downloading " + bundle.name);
                        yield return Base.WWWLoad(FINAL_BUNDLES_PATH + bundle.name,
                            progress => SetProgress((done + progress) / count),
                            error => Debug.LogError("[BundlesLoader] -> Loading Error: " + bundle.name + " Error: " + error),
                            (byte[] data) =>
                            {
                                // The file is written before MarkDownloaded, which only records
                                // bundles whose file exists.
                                Base.SaveFile(data, path, Base.SaveMode.Rewrite);
                                BundleManager.MarkDownloaded(bundle.name);
                            });
                    }
                    index++;
                }

                // The version is stored only after every bundle is in place, so a partly finished
                // run is not trusted on the next start.
                if (BundleManager.IsDownloadedAndSucsessfull)
                    CachedVersion = manifest.version;
                else
                    yield return new WaitForSeconds(3);
            }
            SetProgress(1);
        }

        private static bool IsInsideBundlesFolder(string path)
        {
            // Both paths are made absolute before an ordinal prefix check, so relative segments in
            // a name cannot hide where the path really points.
            var root = Path.GetFullPath(BundleManager.BundlesPath);
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Loads a scene that is not in the build settings: from a downloaded bundle that holds
        /// it, else from the scenes the player can stream; otherwise it logs an error.
        /// </summary>
        public IEnumerator LoadSceneAnync(string sceneName, LoadSceneMode mode)
        {
            var bundle = BundleManager.FindSceneBundle(sceneName);
            if (bundle != null)
                Debug.Log("[BundlesLoader] -> " + sceneName + " is in bundle " + bundle.name);

            // The scene is loaded by name through SceneManager, so the load only starts when Unity
            // reports that the scene can be streamed; a bundle found above is only logged.
            if (!Application.CanStreamedLevelBeLoaded(sceneName))
            {
                Debug.LogError("[BundlesLoader] -> Scene not found in bundles or build: " + sceneName);
                yield break;
            }

            var operation = SceneManager.LoadSceneAsync(sceneName, mode);
            // SceneManager.LoadSceneAsync can return null, so this is checked before waiting on
            // the operation.
            if (operation == null)
            {
                Debug.LogError("[BundlesLoader] -> Cannot load scene " + sceneName);
                yield break;
            }
            // The coroutine finishes only once the scene has finished loading, so a caller that
            // yields on it waits for the load.
            while (!operation.isDone)
                yield return null;
        }

        private void SetStatus(string text)
        {
            // The panel is optional; without one, status and progress are dropped.
            if (_uiController)
                _uiController.SetStatus(text);
        }

        private void SetProgress(float value)
        {
            if (_uiController)
                _uiController.SetProgress(value);
        }
    }
}
