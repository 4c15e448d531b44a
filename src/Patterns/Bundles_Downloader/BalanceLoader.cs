/*
 * Downloads a balance config and the data files it lists, keeping local copies under the
 * persistent data path. Initialize, started through CallInitialize, waits for the config, retrying
 * every three seconds and falling back to a cached copy. It then downloads the listed files in
 * passes until one pass reports no error and the config's version is stored in PlayerPrefs.
 * Progress, titles and errors go to the update UI, and OnBalanceLoad and OnBalanceLoaded mark the
 * start and end of the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;

namespace Patterns.Bundles_Downloader
{
    [Serializable]
    public class BalanceConfig
    {
        public int version;
        public string[] BalanceFiles;
    }

    public class BalanceLoader : MonoBehaviour
    {
        [SerializeField]
        private UI.UpdateDataUIController _uiController;

        private BalanceConfig _balanceConfig;

        public const string BUNDLE_FOLDER = "Balance";
        public const string BALANCE_VERSION = "6";
        private const string CONFIG = "BalanceConfig.txt";

        public const string DOWNLOADED_CONFIG_VERSION_KEY = "BALANCE_CONFIG_VERSION";

        public static int CachedVersion
        {
            // -1 is returned when no version has been stored yet, so a first run always downloads
            // unless the config's version is itself -1.
            get => PlayerPrefs.GetInt(DOWNLOADED_CONFIG_VERSION_KEY, -1);
            set => PlayerPrefs.SetInt(DOWNLOADED_CONFIG_VERSION_KEY, value);
        }

        public static string FINAL_BALANCE_PATH => ServerManager.ApplicationSpecifiedPath;

        public static event Action<string> OnBalanceLoad;

        IEnumerator _initialize;

        public void CallInitialize()
        {
            // Keeps one enumerator per run: a call before Initialize finishes starts the existing
            // enumerator again rather than a new one, and Initialize clears the field at its end
            // so the next call begins afresh.
            if (_initialize == null)
            {
                _initialize = Initialize();
            }
            StartCoroutine(_initialize);
        }

        public bool Connected
        {
            get
            {
                return _balanceConfig != null;
            }
        }

        public bool IsFinished
        {
            // True only after a config exists and Initialize has reached its end and cleared
            // _initialize.
            get { return Connected && _initialize == null; }
        }

        public IEnumerator Initialize()
        {
            _balanceConfig = null;
            _uiController.SetTitle("Checking internet connection.");
            _uiController.SetMessage(string.Empty);

            // Fires with the fixed BALANCE_VERSION before anything is downloaded.
            OnBalanceLoad?.Invoke(BALANCE_VERSION);

            yield return WaitForConfig();
            yield return WaitForBalance();

            _uiController.SetTitle(Connected ? "Data Recived!" : "Unable to connect to the internet");
            // The update UI stays visible only when no config was obtained.
            _uiController.gameObject.SetActive(!Connected);
            OnBalanceLoaded?.Invoke(Connected);

            _initialize = null;
        }

        public static event Action<bool> OnBalanceLoaded;
        public IEnumerator _initializeConfig;

        private IEnumerator DownloadConfig(string finalPath)
        {
            _uiController.SetActive(true);
            _uiController.SetTitle("Waiting for config data...");
            yield return Base.WWWLoad(finalPath,
                progress => _uiController.UpdateProgress(progress),
                error =>
                {
                    _uiController.SetActive(true);
                    var message = "ERROR CODE: BA6 ";
                    var additional = "\n";
                    // A 403 reply gets a hint to update the app appended after the error text.
                    if (error.Contains("403 Forbidden"))
                    {
                        additional += "Try to update from Google Play";
                    }
                    _uiController.SetErrorMessage(message + error + additional);
                },
                data =>
                {
                    try
                    {
                        ProcessConfig(JsonUtility.FromJson<BalanceConfig>(data));
                    }
                    catch
                    {
                        // A parse failure is caught and logged, leaving _balanceConfig null so the
                        // cached copy below is tried.
                        if (string.IsNullOrEmpty(data))
                        {
                            Debug.LogError($"[BalanceLoader] -> Data Lost!");
                        }
                        else
                        {
                            Debug.LogError($"[BalanceLoader] -> Data damaged! \n{data}");
                        }

                    }
                });
            if (_balanceConfig == null)
            {
                // Falls back to the copy ProcessConfig saved on an earlier successful download.
                var loadFromCache = Base.LoadFile(Application.persistentDataPath + "/" + CONFIG);
                _balanceConfig = JsonUtility.FromJson<BalanceConfig>(loadFromCache);
            }
            if (_balanceConfig == null)
            {
                _uiController.SetTitle("Config not recived!");
                Debug.LogError($"[BalanceLoader] -> Balance Not Found! Path : {finalPath}");
            }
            // Clearing this lets WaitForConfig start a new download on its next pass.
            _initializeConfig = null;
        }

        private void ProcessConfig(BalanceConfig config)
        {
            _balanceConfig = config;
            if (_balanceConfig != null)
            {
                // The parsed config is written back as JSON, one byte per char, so the cache holds
                // its fields rather than the raw reply.
                var configToSafe = JsonUtility.ToJson(_balanceConfig);
                var bytesData = configToSafe.Select((c) => (byte)c).ToArray();
                Base.SaveFile(bytesData, Application.persistentDataPath + "/" + CONFIG, Base.SaveMode.Rewrite);
            }
        }

        IEnumerator WaitForConfig()
        {
            while (_balanceConfig == null)
            {
                // A download is started only when none is running; DownloadConfig clears
                // _initializeConfig when it ends, and the loop then waits three seconds before
                // checking for a config again.
                if (_initializeConfig == null)
                {
                    string path = FINAL_BALANCE_PATH + CONFIG;
                    _initializeConfig = DownloadConfig(path);
                    yield return _initializeConfig;
                }
                yield return new WaitForSeconds(3);
            }
        }

        public bool IsUpdated => _balanceConfig.version == CachedVersion;

        IEnumerator WaitForBalance()
        {
            if (_balanceConfig != null)
            {
                // All files are downloaded again while the version differs. CachedVersion is
                // written only after every file in a pass succeeds.
                while (IsUpdated == false)
                {
                    bool allLoaded = true;
                    for (int i = 0; i < _balanceConfig.BalanceFiles.Length; i++)
                    {
                        var balanceFileName = _balanceConfig.BalanceFiles[i];
                        // Null and out-of-folder names are skipped without clearing allLoaded, so
                        // they do not stop the version from being stored; an empty file list
                        // stores it on the first pass.
                        if (balanceFileName == null)
                        {
                            Debug.LogError("[BalanceLoader] -> Incredable strange thing. Balance data.");
                            continue;
                        }

                        string savePath = Application.persistentDataPath + "/" + balanceFileName;
                        // Checked before any request, so a listed name can only be saved inside
                        // the persistent data folder.
                        if (!IsInsideDataFolder(savePath))
                        {
                            Debug.LogError($"[BalanceLoader] -> Invalid balance file name: {balanceFileName}");
                            continue;
                        }

                        string url = FINAL_BALANCE_PATH + balanceFileName;

                        // Overall progress spreads each file's progress over the list: with four
                        // files, half of file index 1 shows (1 + 0.5) / 4 = 0.375.
                        yield return Base.WWWLoad(url,
                        progress => _uiController.UpdateProgress((i + progress) / (float)_balanceConfig.BalanceFiles.Length),
                        error =>
                        {
                            allLoaded = false;
                            _uiController.SetErrorMessage(error);
                            Debug.LogError($"[BalanceLoader] -> Loading Error: {balanceFileName} Error: {error}");
                        },
                        data =>
                        {
                            
                            Debug.Log($"[BalanceLoader] -> Loaded: {balanceFileName}");
                            Base.SaveFile(data, savePath, Base.SaveMode.Rewrite);
                        });
                    }
                    if (allLoaded)
                    {
                        CachedVersion = _balanceConfig.version;
                    }
                    // The three-second wait also runs after a successful pass, before the loop
                    // sees the stored version and ends.
                    yield return new WaitForSeconds(3);
                }
            }
        }

        private static bool IsInsideDataFolder(string path)
        {
            // Ending the root with one separator stops a sibling folder such as app2 from matching
            // app, and a name like ../x resolves outside the root and fails the prefix test.
            var root = Path.GetFullPath(Application.persistentDataPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Polls the request each frame, then saves its bytes to savePath + saveName joined as
        /// given, so savePath needs its trailing separator; on error it logs, disposes and stops
        /// without saving.
        /// </summary>
        private IEnumerator DownloadProjectProperties(string finalUrl, string savePath, string saveName)
        {
            Debug.Log($"[BalanceLoader] Download {finalUrl} started");

            WWW download = new WWW(finalUrl);

            while (!download.isDone)
            {
                yield return null;
            }
            if (download.error != null)
            {
                Debug.LogError($"[BalanceLoader] ERROR {finalUrl} " + download.error);
                download.Dispose();
                yield break;
            }
            Base.SaveFile(download.bytes, savePath + saveName, Base.SaveMode.Rewrite);
            download.Dispose();
            Debug.Log($"[BalanceLoader] Download {finalUrl} finished");
        }

        /// <summary>
        /// Editor helper that writes a version 1 config listing one file to
        /// ContentManagerConfigTEST.txt, replacing any earlier file.
        /// </summary>
        [ContextMenu("Create Test Config")]
        public void CreateConfig()
        {
            BalanceConfig balanceConfig = new BalanceConfig();
            balanceConfig.version = 1;
            balanceConfig.BalanceFiles = new string[1] { "BalanceUltimate.db" };
            var json = JsonUtility.ToJson(balanceConfig);
            var configToSafe = Encoding.Default.GetBytes(json);
            string filePath = Application.persistentDataPath + "/ContentManagerConfigTEST.txt";
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            Debug.Log(filePath);
            FileStream fileStream = File.Create(filePath);
            fileStream.Write(configToSafe, 0, configToSafe.Length);
            fileStream.Dispose();
        }
    }
}
