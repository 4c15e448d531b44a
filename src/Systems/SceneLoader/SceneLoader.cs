/*
 * Queues scene names and loads them additively, with one shared coroutine checking every queued
 * entry each frame until the queue is empty. An entry whose name resolves to a build index is
 * loaded through SceneManager; any other entry is loaded through the BundlesLoader coroutine. An
 * entry leaves the queue when its AsyncOperation reports done or when SceneManager.sceneLoaded
 * fires for a matching name, so the component must stay enabled for both paths to work.
 * OnLoadingStatus tells listeners whether anything is still queued, and OnLoadingProgress reports
 * how far a running operation has got.
 */
using Patterns.Portable.Singletons;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Systems.SceneLoader

{
    public class SceneLoader : SingletonMono<SceneLoader>
    {
        /// <summary>
        /// The load queue. An entry stays here from the LoadSceneAsync call until its scene is seen
        /// as loaded, and both duplicate checks search this list.
        /// </summary>
        private List<PairStringOperation> m_scenesToLoad = new List<PairStringOperation>();
        public List<PairStringOperation> _scenesToLoad { get { return m_scenesToLoad; } set { m_scenesToLoad = value; } }
        /// <summary>
        /// Scratch list of finished entries. It is filled while scanning the queue and removed
        /// afterwards, so the queue is not changed while the for loop walks it.
        /// </summary>
        private List<PairStringOperation> _loaded = new List<PairStringOperation>();
        public static event Action<bool> OnLoadingStatus;
        public static event Action<float> OnLoadingProgress;

        private IEnumerator m_loading;

        /// <summary>
        /// True while the queue holds entries. It is set by LoadLevel and by the sceneLoaded
        /// listener.
        /// </summary>
        public static bool IsActive;

        /// <summary>
        /// Waits for the singleton to exist, queues the scene, then waits until SceneManager
        /// reports the scene loaded before calling OnFinite. If the scene is already loaded, the
        /// queue call does nothing and the wait ends at once.
        /// </summary>
        public static IEnumerator Loading(string sceneToLoad, Action OnFinite = null)
        {
            while(SceneLoader.Instance == null) yield return null;

            
            SceneLoader.Instance.LoadSceneAsync(sceneToLoad);
            while (!SceneManager.GetSceneByName(sceneToLoad).isLoaded) yield return null;
            OnFinite?.Invoke();
        }

        #region Control
        public  void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("sceneName == null");
                return;
            }

            if (!SceneManager.GetSceneByName(sceneName).isLoaded)
            {
                // The duplicate check compares names with case, while ListenLoadScenes removes
                // entries without regard to case.
                if (_scenesToLoad.All(x => x.sceneName != sceneName))
                {
                    Debug.Log(String.Format("[SceneLoader] -> Add To queue '{0}'", sceneName));
                    _scenesToLoad.Add(new PairStringOperation(sceneName) { mode = mode, });


                    // The entry was just added, so this reports true.
                    if (OnLoadingStatus != null) OnLoadingStatus(!(m_scenesToLoad.Count == 0));

                    // Only one LoadLevel coroutine runs at a time. A new one starts when none
                    // exists, and LoadLevel clears the handle once the queue drains.
                    if (_loading == null)
                    {
                        _loading = LoadLevel();
                        StartCoroutine(_loading); 
                    }
                }

                else 
                {
                    Debug.LogWarning("Scene " + sceneName + "is already MLoading");
                }
            }

            
        }

        /// <summary>
        /// Loads at once through SceneManager.LoadScene without adding to the queue. The queue is
        /// only read to refuse names that are already waiting for an async load.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("sceneName == null");
                return;
            }

            if (!SceneManager.GetSceneByName(sceneName).isLoaded)
            {
                if (_scenesToLoad.All(x => x.sceneName != sceneName)) 
                {
                    SceneManager.LoadScene(sceneName, mode);
                }

                else
                {
                    Debug.LogWarning("Scene " + sceneName + "is already MLoading");
                }
            }            
        }

        /// <summary>
        /// Static variant with no empty-name check and no queue check; it only skips scenes that
        /// are already loaded.
        /// </summary>
        public static void LoadSceneNoManage(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if (!SceneManager.GetSceneByName(sceneName).isLoaded) SceneManager.LoadScene(sceneName, mode);
        }

        #endregion

        #region Listeners

        public void OnEnable()
        {
            SceneManager.sceneLoaded += ListenLoadScenes;
        }

        public void OnDisable()
        {
            SceneManager.sceneLoaded -= ListenLoadScenes;
        }

        private void ListenLoadScenes(Scene scene, LoadSceneMode mode)
        {
            // Removes every queued entry whose name matches the loaded scene, ignoring case.
            // Bundle-loaded entries have no AsyncOperation to poll, so this is how they leave the
            // queue.
            _scenesToLoad.RemoveAll(x => string.Equals(x.sceneName.ToLower(), scene.name.ToLower()));

            Debug.Log($"[SceneLoader] -> Loaded {scene.name}");
            IsActive = !(m_scenesToLoad.Count == 0);
            if (OnLoadingStatus != null) OnLoadingStatus(IsActive);
        }
        #endregion

        #region Loading
        IEnumerator _loading { get { return m_loading; } set { m_loading = value; } }

        IEnumerator LoadLevel()
        {
            
            IsActive = _scenesToLoad.Count > 0;
            // Reading Instance also starts loading the UI scene when no controller is found. The
            // coroutine waits one frame and carries on either way.
            if (!SceneLoaderUIController.Instance) yield return null;

            if (OnLoadingStatus != null) OnLoadingStatus(IsActive);

            // Declared outside the loop, so it keeps the last reported value across frames. Within
            // one pass it ends up holding the progress of the last entry whose operation is still
            // running.
            float min = 0;
            while (_scenesToLoad.Count > 0)
            {

                for (int i = 0; i < _scenesToLoad.Count; i++)
                {
                    if (_scenesToLoad[i].bundleLoading == null && _scenesToLoad[i].operation == null)
                    {
                        // The name is passed as a scene path. A result of -1 means it is not in
                        // the build settings, and the entry is left for the bundle path below.
                        var sceneIndex = SceneUtility.GetBuildIndexByScenePath(_scenesToLoad[i].sceneName);
                        if (sceneIndex != -1) _scenesToLoad[i].operation = SceneManager.LoadSceneAsync(_scenesToLoad[i].sceneName, _scenesToLoad[i].mode);
                    }

                    // Reached only when no build operation was started, so each entry starts at
                    // most one of the two loads.
                    if (_scenesToLoad[i].operation == null && _scenesToLoad[i].bundleLoading == null)
                    {
                        Debug.Log($"[SceneLoader] -> BundlesLoader : Load Started {_scenesToLoad[i].sceneName}");
                        _scenesToLoad[i].bundleLoading = Patterns.Bundles_Downloader.BundlesLoader.Instance.LoadSceneAnync(_scenesToLoad[i].sceneName, _scenesToLoad[i].mode);
                        StartCoroutine(_scenesToLoad[i].bundleLoading);
                    }  
                    
                    if (_scenesToLoad[i].operation != null)
                    {
                        // Finished entries are collected instead of removed here, since removing
                        // an entry would shift the indices in the middle of the scan.
                        if (_scenesToLoad[i].operation.isDone)
                        {
                            Debug.Log($"[SceneLoader] -> Load Finished: {_scenesToLoad[i].sceneName}]");
                            _loaded.Add(_scenesToLoad[i]);
                        }

                        else min = _scenesToLoad[i].operation.progress;
                    }                       
                }

                for (int i = 0; i < _loaded.Count; i++)
                {
                    // ListenLoadScenes may already have removed this entry, in which case Remove
                    // simply returns false.
                    _scenesToLoad.Remove(_loaded[i]);  
                    
                    Debug.Log(String.Format("[Scene To Load: {0}]", _scenesToLoad.Count));
                }
                IsActive = !(m_scenesToLoad.Count == 0);
                if (OnLoadingStatus != null) OnLoadingStatus(IsActive);
                _loaded.Clear();
                // Example: two running operations at 0.3 and then 0.6, in list order, report 0.6.
                if (OnLoadingProgress != null) OnLoadingProgress(min);
                yield return null;
            }

            IsActive = _scenesToLoad.Count > 0;

            // Clearing the handle lets the next LoadSceneAsync call start a fresh coroutine.
            _loading = null;

        }
        #endregion

        #region Utilits
        [ContextMenu("DebugLoading")]
        void DebugLoading()
        {
            for (int i = 0; i < _scenesToLoad.Count; i++)
            {
                Debug.Log($"[SceneLoader] {_scenesToLoad[i].sceneName} | {_scenesToLoad[i].operation} | {_scenesToLoad[i].bundleLoading}");
            }
        }

        [ContextMenu("RestartLoading")]
        void RestartLoading()
        {
            // The queue is emptied before each entry is reloaded synchronously, so LoadScene's
            // queue check does not reject these names.
            var temp = new List<PairStringOperation>(_scenesToLoad);
            _scenesToLoad.Clear();
            for (int i = 0; i < temp.Count; i++)
            {
                LoadScene(temp[i].sceneName, temp[i].mode);
            }
        }
        #endregion
    }


    /// <summary>
    /// One queue entry: the scene name and mode, plus whichever load was started for it. That is an
    /// AsyncOperation for build-settings scenes, or a BundlesLoader coroutine otherwise.
    /// </summary>
    [Serializable]
    public class PairStringOperation
    {
        public string sceneName;
        public AsyncOperation operation;
        public IEnumerator bundleLoading;
        public LoadSceneMode mode;
        public PairStringOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }

    [Serializable]
    public class PairStringStringArray
    {
        public string BaseScene;
        public List<string> ReferecedScenes;
    }
}
