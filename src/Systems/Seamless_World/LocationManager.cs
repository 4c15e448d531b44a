/*
 * Streams world segments in and out around the player's position on the horizontal plane. Segment
 * rows come from the balance database when the component is enabled. Once a player exists,
 * FirstLoad picks the segments in range and hands their scene names to SceneLoader. Each frame,
 * Update recentres if the player has moved far enough and nothing is pending, then unloads the
 * scene names marked for removal. ToLoadScenes holds segments that were requested but not yet
 * loaded; the sceneLoaded listener drains it, and each change in its count is reported through
 * OnLoadingStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using Patterns.Portable.Singletons;

namespace Systems.Seamless_World
{
    public class LocationManager : SingletonMono<LocationManager>
    {
        [Header("Сцены:")]
        public List<SeamlessWorld> segments = new List<SeamlessWorld>();
        [Header("Размер сегмента:")]
        public float segmentScale = 100f;
        /// <summary>
        /// Recentring happens after the player moves changeStep * segmentScale units; with the
        /// defaults that is 100.
        /// </summary>
        [Header("Шаг проверки (сколько сегментов):")]
        public float changeStep = 1f;

        #region Observer
        [Header("Игрок:")]
        public Transform player;

        #endregion

        /// <summary>
        /// Player position at the last recentre, with y zeroed.
        /// </summary>
        private Vector3 _oldPos;
        [Header("Обзор (сколько сегментов):")]
        [SerializeField] private float _visibilityRadius = 250f;

        /// <summary>
        /// Scene names queued for unloading; UnloadScenes consumes them each frame.
        /// </summary>
        private List<string> _scenesToRemove = new List<string>();
        private int _toLoadCount;

        #region Events

        public static event Action<bool> OnLoadingStateChanged;
        public static event Action<string> OnSceneLoaded;
        public static event Action<string> OnSceneUnloaded;

        #endregion

        #region Listeners
        void OnEnable()
        {
            // Segments are reloaded before OnPlayerStart runs, since FirstLoad searches them.
            Initialize();

            Game.Player.PlayerObject.OnPlayerStart += OnPlayerStart;
            SceneManager.sceneLoaded += SceneLoaded;

            // Also called directly here, to handle a player that started before this subscription
            // existed.
            OnPlayerStart();
        }

        void OnDisable()
        {
            Game.Player.PlayerObject.OnPlayerStart -= OnPlayerStart;
            SceneManager.sceneLoaded -= SceneLoaded;
        }
        #endregion

        void Update()
        {
            if (player == null) return;
            // Scaling by (1,0,1) drops the height, so only movement on X and Z counts. Recentring
            // is held off while any requested segment is still in ToLoadScenes.
            if (Vector3.Distance(Vector3.Scale(player.position, (Vector3.forward + Vector3.right)), _oldPos) > changeStep * segmentScale && ToLoadScenes.Count == 0) ChangeWorld();

            UnloadScenes();
        }

        public void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Matches the loaded scene against requested segments, ignoring case, and removes
            // every match.
            var load = ToLoadScenes.Where((SeamlessWorld obj) => string.Equals(obj.SceneName, scene.name, StringComparison.CurrentCultureIgnoreCase)).ToList();
            foreach (var obj in load)
            {
                if (OnSceneLoaded != null) OnSceneLoaded(obj.SceneName);
                ToLoadScenes.Remove(obj);
            }

            ToLoadCount = ToLoadScenes.Count;
        }

        public void Initialize()
        {
            segments.Clear();
            segments = Game.DataBase.DataBaseManager.BalanceDataBase.Table<SeamlessWorld>();
        }

        #region Unload
        private void UnloadScenes()
        {
            for (int i = 0; i < _scenesToRemove.Count; i++)
            {
                if (SceneManager.GetSceneByName(_scenesToRemove[i]).isLoaded)
                {
                    SceneManager.UnloadSceneAsync(_scenesToRemove[i]);
                    if (OnSceneUnloaded != null) OnSceneUnloaded(_scenesToRemove[i]);
                }

                // The name is dropped from the list whether or not its scene was loaded.
                _scenesToRemove.Remove(_scenesToRemove[i]);
            }
        }
        #endregion

        #region Player

        void OnPlayerStart()
        {
            if (Game.Player.PlayerObject.HasInstance) FirstLoad();
        }

        void FirstLoad()
        {
            // player is assigned last, so Update stays idle until this first load has been
            // requested.
            var tr = Game.Player.PlayerObject.Instance.FirstOrDefault().gameObject.transform;
            _oldPos = Vector3.Scale(tr.position, (Vector3.forward + Vector3.right));
            var scenesToLoad = FindScenesToLoad(_oldPos);
            if (scenesToLoad.Length > 0) AddScene(scenesToLoad);
            ToLoadCount = ToLoadScenes.Count;
            player = tr;
        }
        #endregion
        private SeamlessWorld[] FindScenesToLoad(Vector3 oldPos)
        {
            foreach (var seg in segments)
            {
                // The segment centre is its grid coordinate times segmentScale, plus half the
                // segment's X size on both X and Z. Example: IslandRoot (2,0,3), segmentScale 100
                // and x 50 give (225,0,325).
                Vector3 sceneCenter = seg.IslandRoot * segmentScale + ((Vector3.one - Vector3.up) * seg.x / 2);
                // Segments farther than the radius plus their X size are marked for unload. All
                // others are requested even if already loaded; AddScene filters those out.
                if (Vector3.Distance(oldPos, sceneCenter) > _visibilityRadius + seg.x) _scenesToRemove.Add(seg.SceneName);
                else ToLoadScenes.Add(seg);
            }
            ToLoadCount = ToLoadScenes.Count;
            Debug.Log($"[LoadcionManager] {ToLoadScenes.Count} ISLADS FOUND TO LOAD");
            return ToLoadScenes.ToArray();
        }

        #region  Load/Unload Methods

        public List<SeamlessWorld> ToLoadScenes = new List<SeamlessWorld>();

        private int ToLoadCount
        {
            get { return _toLoadCount; }
            set
            {
                // Fires only on a change, passing true while any segment is pending and false at
                // zero.
                if (value != _toLoadCount && OnLoadingStateChanged != null)
                    OnLoadingStateChanged(!(value == 0));
                _toLoadCount = value;
            }
        }

        private void ChangeWorld()
        {
            // The removal list is rebuilt from scratch for the new centre.
            _scenesToRemove.Clear();
            _oldPos = Vector3.Scale(player.position, (Vector3.forward + Vector3.right));
            _visibilityRadius = 200;
            foreach (var seg in segments)
            {
                Vector3 sceneCenter = seg.IslandRoot * segmentScale + ((Vector3.one - Vector3.up) * seg.x / 2);
                // This comparison is strict, so a segment exactly at the threshold is marked for
                // unload here, while FindScenesToLoad keeps it.
                if (Vector3.Distance(_oldPos, sceneCenter) < _visibilityRadius + seg.x)
                {
                    // Segments that are already loaded are neither requested again nor unloaded.
                    if (SceneManager.GetSceneByName(seg.SceneName).isLoaded) continue;
                    ToLoadScenes.Add(seg);
                }
                else
                {
                    _scenesToRemove.Add(seg.SceneName);
                }
            }
            ToLoadCount = ToLoadScenes.Count;
            AddScene(ToLoadScenes.ToArray());
        }

        #region  Method

        void AddScene(SeamlessWorld[] scenesToLoad)
        {
            foreach (var sc in scenesToLoad)
            {
                if (SceneManager.GetSceneByName(sc.SceneName).isLoaded)
                {
                    // Loaded scenes are dropped from the pending list so they do not block
                    // recentring.
                    ToLoadScenes.Remove(sc);
                    continue;
                }

                // If either loader singleton is missing, the segment is skipped but stays in
                // ToLoadScenes, so Update will not recentre until it is removed.
                if (!Systems.SceneLoader.SceneLoader.Instance || !Patterns.Bundles_Downloader.BundlesLoader.Instance)
                {
                    Debug.LogError($"[LocationManager] SceneLoader {Systems.SceneLoader.SceneLoader.Instance}");
                    Debug.LogError($"[LocationManager] BundlesLoader {Patterns.Bundles_Downloader.BundlesLoader.Instance}");
                    continue;
                }

                // SceneLoader itself ignores names that are already queued or loaded.
                Systems.SceneLoader.SceneLoader.Instance.LoadSceneAsync(sc.SceneName);
                ToLoadCount = ToLoadScenes.Count;
            }
        }
        #endregion

        #endregion
    }
}
