/*
 * Runs one boat trip at a time. Initialize snaps the chosen target onto the nav mesh and waits for
 * the boat's agent to return path corners. It then builds a PathData whose progress comes from
 * wall-clock start and end times, not from actual movement, and switches on the time and visual
 * controllers. Each frame, Update runs the visual controller, which places the boat along the
 * corners, and then the time controller, which handles energy, wear and the timer. Once Progress
 * passes 1, Finish deletes the saved trip, raises OnTravelFinished and clears Data.
 * PathSaveController stores Data as XML on the save event. Ads and gold refill energy.
 */
using System;
using UnityEngine;
using Patterns.RangedFloat;
using Patterns.Portable.Singletons;
using System.Collections;
using UnityEngine.UI;
using Patterns.Portable.SQLiteDatabase;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Systems.Wallet;
using Plugins.Advertisment.Common;
using Game.Environment;

namespace Game.GlobalMap.Path
{
    /// <summary>
    /// The public fields are what the XML save writes; _speed is private, and EndTime is recomputed
    /// from it and StartTime only when Speed is assigned.
    /// </summary>
    [Serializable]
    public class PathData
    {
        public DateTime StartTime;
        public DateTime EndTime;
        public float HighSpeed;
        public float LowSpeed;
        private float _speed;
        
        
        public bool IsDrift;

        public Vector3[] Path;
        public IslandData Destination;

        public PathData()
        {
        }

        /// <summary>
        /// Appends every corner to the text, so the string grows with path length; the Data setter
        /// logs it on every assignment.
        /// </summary>
        public override string ToString()
        {
            string path = string.Empty;
            foreach (var item in Path)
            {
                path += item;
            }
            return string.Format("[PathData] Path Count {0}; Start Time {1}; End Time {2} \n {3}",  Path.Length, StartTime, EndTime, path);
        }

        /// <summary>
        /// StartTime is stamped here, but EndTime stays default until Speed is set, so Speed must
        /// be assigned after Path.
        /// </summary>
        public PathData(Vector3[] path, IslandData destination)
        {
            Path = path;
            Destination = destination;
            StartTime = Systems.TimeManager.TimeManager.CurrentDateTime;
        }

        public float Speed
        {
            get => _speed;
            // EndTime is measured from StartTime: for a 500-unit path at speed 100 it is StartTime
            // plus 5 s, also when a saved trip is read back. A zero speed gives an infinite number
            // of seconds, which AddSeconds cannot take.
            set
            {
                _speed = value;
                EndTime = StartTime.AddSeconds(TotalDistance / _speed );
            }
        }

        [Ignore]
        public TimeSpan CurrentTime
        {
            // Remaining time; this turns negative once EndTime has passed.
            get => EndTime - Systems.TimeManager.TimeManager.CurrentDateTime;
        }


        [Ignore]
        public TimeSpan TotalTime
        {
            get => EndTime - StartTime;
        }

        [Ignore]
        public float Progress
        {
            // One minus remaining over total time. With a 100 s total and 25 s left, progress is
            // 0.75. The value climbs above 1 after EndTime, which is what Update checks to finish
            // the trip.
            get => 1 - (float)(CurrentTime.TotalSeconds / TotalTime.TotalSeconds);
        }
               
        /// <summary>
        /// Sum of segment lengths, recomputed on every call; it is 0 when there are fewer than two
        /// corners.
        /// </summary>
        public float TotalDistance
        {
            get
            {
                float distance = 0;

                for (int i = 1; i < Path.Length; i++)
                {
                    distance += (Path[i] - Path[i - 1]).magnitude;
                }
                return distance;
            }
        }

        /// <summary>
        /// Cumulative share of total distance at each corner. Corners (0,0,0), (3,0,0), (3,0,4)
        /// have segments 3 and 4, giving [0, 3/7, 1]. The last entry is exactly 1 because this loop
        /// adds the same segments in the same order as TotalDistance.
        /// </summary>
        public float[] PathProgress()
        {
            float[] chunkProgress = new float[Path.Length];
            float currentProgress = 0f;
            float progressToFinish = TotalDistance;

            for (int i = 0; i < Path.Length; i++)
            {
                if (i != 0)
                {
                    currentProgress += (Path[i] - Path[i - 1]).magnitude;
                }

                chunkProgress[i] = currentProgress / progressToFinish;
            }
            return chunkProgress;
        }

        /// <summary>
        /// Finds the last corner whose cumulative share is below progress and lerps inside the next
        /// segment. For progress 0.5 on [0, 3/7, 1], the second segment is chosen with lerp
        /// (0.5-0.4286)/0.5714 = 0.125, which is 0.5 of its 4 units, or 3.5 of 7 in total.
        /// </summary>
        public Vector3 EvaluetePosition(float progress)
        {
            if (Path.Length < 2)
            {
                return Vector3.zero;
            }

            // Clamping keeps position+1 in range: at progress 1 the loop stops at the final entry
            // (exactly 1), so the result is the last corner. At progress 0 it stops at index 0 and
            // returns the first corner.
            progress = Mathf.Clamp01(progress);

            float[] chunkProgress = PathProgress();
            int position = 0;

            for (int i = 0; i < chunkProgress.Length; i++)
            {
                if (chunkProgress[i] < progress)
                {
                    position = i;
                }
                else
                {
                    break;
                }
            }

            Vector3 start = Path[position];
            Vector3 end = Path[position + 1];
            float lerp = (progress - chunkProgress[position]) / (chunkProgress[position + 1] - chunkProgress[position]);

            return Vector3.Lerp(start, end, lerp);

        }
    }

    /// <summary>
    /// Drains energy by one unit per second of frame time while a non-drift trip is set, but only
    /// when its owner calls UpdateController.
    /// </summary>
    public class PathEnergyController : LogicComponent<PathManager>
    {
        public SerializedMetric _playerEnergy;

        public void UpdateController()
        {
            if (Entity.Data != null && !Entity.Data.IsDrift)
            {
                _playerEnergy.Metric.CurrentValue -= Time.deltaTime;
            }
        }
    }

    public class PathManager : Environment.ComponentsManagerBase
    {
        /// <summary>
        /// The current trip; null while the boat is idle.
        /// </summary>
        private PathData _data;
        public static event Action<IslandData> OnTravelFinished;

        public PathData Data
        {
            get => _data;
            set
            {
                Debug.Log("[PathManager] Set Data " + (value == null ? "NULL" : value.ToString()));
                _data = value;
            }
        }

        public PathTimeController _timeContoller;
        public PathVisualController _visualContoller;
        public PathSaveController _saveContoller;

        public InfoPanelUIController infoPanel;

        /// <summary>
        /// The selected island and the tapped point; DriftTime, EnergyValue and SwimTime measure to
        /// _hitPoint.
        /// </summary>
        [Header("Active Data")]
        public IslandInfo _info;
        public Vector3 _hitPoint;

        /// <summary>
        /// infoPanel must be assigned, because it is initialized with this manager and closed
        /// during Awake.
        /// </summary>
        protected override void Awake()
        {
            _timeContoller = this.FirstOrCreate<PathTimeController>();
            _visualContoller = this.FirstOrCreate<PathVisualController>();
            _saveContoller = this.FirstOrCreate<PathSaveController>();
            infoPanel.Initialize(this);
            infoPanel.Close();
        }


        void OnEnable()
        {
            // The subscription exists only while the component is enabled, so the static event
            // cannot reach a disabled manager.
            PathTimeController.OnTimeFinished += Finish;
        }

        void OnDisable()
        {
            PathTimeController.OnTimeFinished -= Finish;
        }

        public float DriftTime
        {
            // A straight-line distance from the boat to _hitPoint, because the callee divides by
            // 1; it returns -1 when there is no boat.
            get => _timeContoller.CalcutaleSecondsToPoint(_hitPoint);
        }

        public float EnergyValue
        {
            get => _timeContoller.CalcutaleEnergyToPoint(_hitPoint);
        }

        public float SwimTime
        {
            // Distance over the top speed: 500 units at MaxValue 100 gives 5, compared with an
            // EnergyValue of 10 and a DriftTime of 500.
            get => _timeContoller.CalcutaleSecondsToPoint(_hitPoint) / _timeContoller.Speed.MaxValue;
        }

        public void SetIslandData(IslandInfo data, Vector3 hitPoint = default)
        {
            _info = data;
            _hitPoint = hitPoint;
            infoPanel.SetInfo(_info);
        }

        public void Initialize(Vector3 start, Vector3 end, bool isDrift, IslandInfo info)
        {
            if (!BoatManager.Instance.boatController)
            {
                Debug.LogError("!BoatManager.Instance BoatController");
                return;
            }

            Debug.Log("[PathManager] Initialize;");
            end.y = start.y;
            // The target is pulled back toward the boat by (Size.x + Size.y) / 10, so the boat
            // stops short of the island; a Size of (40, 60) stops it 10 units away. Flattening y
            // first keeps this offset horizontal.
            end += (start - end).normalized * (info.Size.x + info.Size.y) / 10;
            
            // Only one path request runs at a time: a new call stops the previous coroutine before
            // starting its own.
            if (_pending != null)
            {
                StopCoroutine(_pending);
            }


            _pending = InitializePath(position: end, info, isDrift: isDrift, LowSpeed: _timeContoller.Speed.MinValue, HighSpeed: _timeContoller.Speed.MaxValue);

            StartCoroutine(_pending);
        }

        public void Update()
        {
            if(Data == null || Data.Path == null || Data.Path.Length == 0)
            {
                return;
            }

            if (!BoatManager.Instance.boatController)
            {
                SetActive(null);
            }
            
            _visualContoller.UpdateController();
            _timeContoller.UpdateController();

            // A progress above 1 means EndTime has passed.
            if (Data.Progress > 1)
            {
                Finish();
            }
        }

        /// <summary>
        /// A null argument switches both controllers off; a non-null one switches them on, and the
        /// time controller then reads Entity.Data.Speed.
        /// </summary>
        public void SetActive(PathData data)
        {
            _timeContoller.SetActive(data != null);
            _visualContoller.SetActive(data);
        }

        private void Finish()
        {
            // The save is deleted first so the finished trip is not restored. The event receives
            // Data.Destination before Data is cleared.
            Debug.Log("[PathManager] -> Finish! " + Data);
            _saveContoller.Delete();
            _visualContoller.SetActive(null);

            OnTravelFinished?.Invoke(Data.Destination);
            Data = null;
            SetActive(null);
        }

        /// <summary>
        /// The running InitializePath coroutine, kept so that Initialize can stop it.
        /// </summary>
        private IEnumerator _pending;

        private IEnumerator InitializePath(Vector3 position, IslandInfo info, bool isDrift, float LowSpeed, float HighSpeed)
        {
            var agent = BoatManager.Instance.boatController._agent;

            // The agent must be enabled and on the nav mesh before ResetPath and SetDestination
            // can be used.
            if (!agent.isActiveAndEnabled || !agent.isOnNavMesh)
            {
                Debug.LogError("[PathManager] Path cant be found. !isOnNavMesh !isActiveAndEnabled ");
                yield break;
            }

            agent.ResetPath();
         

            bool isSampled = SamplePosition(position, out Vector3 agentDestination);

            if (!isSampled)
            {
                Debug.LogError("[PathManager] -> Cant Find Path To: " + position);
                yield break;
            }

            bool pathExist = agent.SetDestination(agentDestination);

            if (!pathExist)
            {
                Debug.LogError("[PathManager] -> Cant find path.");
                yield break;
            }

            // Path calculation is asynchronous, so the coroutine waits a frame at a time until it
            // completes.
            while (agent.pathPending)
            {
                Debug.Log("[PathManager] -> PathPending...");
                yield return null;
            }

            // The destination is requested again each frame, with the timer showing "CALCULATING",
            // until the path has at least two corners. There is no frame limit; only a later
            // Initialize stops this loop.
            while (agent.path.corners.Length < 2)
            {
                agent.SetDestination(agentDestination);
                Debug.Log("[PathManager] -> Corners Empty... " + agent.path.corners.Length);
                _timeContoller._UiController.UpdateTimer("CALCULATING");
                
                yield return null;
            }

            // The corners are copied into the trip, and the first island entry, if any, becomes the
            // destination. Speed comes last in the initializer, so EndTime uses the full path: 600
            // units at HighSpeed 100 ends 6 s from now, and drifting uses LowSpeed instead.
            Data = new PathData(BoatManager.Instance.boatController._agent.path.corners, info.IslandDatas.Length > 0 ? info.IslandDatas[0] : default)
            {
                IsDrift = isDrift,
                LowSpeed = LowSpeed,
                HighSpeed = HighSpeed,
                Speed = (isDrift ? LowSpeed : HighSpeed)
            };


            // The controllers are switched on only after Data is set, because SetActive reads the
            // trip's speed.
            _timeContoller.SetActive(Data != null);
            _visualContoller.SetActive(Data);

            if (info.IslandDatas.Length > 0)
            {
                Services.Analytics.AnalyticsService.SendEvent(
                    "Game",
                    "MapTravelStart",
                    "To: " + info.IslandDatas[0].DisplayName);
            }
        }

        public bool SamplePosition(Vector3 targetPosition, out Vector3 position)
        {
            // Looks for the nearest nav mesh point within 10000 units. On failure it reports false
            // and sets the position to zero.
            if (UnityEngine.AI.NavMesh.SamplePosition(targetPosition, out UnityEngine.AI.NavMeshHit hit, 10000f, 8))
            {
                position = hit.position;
                return true;
            }
            else
            {
                Debug.LogError("[BoatController] Sample Position Not Found");
                position = Vector3.zero;
                return false;
            }
        }

        /// <summary>
        /// Closes the small dialog and registers AddEnergy as the reward callback before requesting
        /// a rewarded video. Energy is added only if the ad manager later calls that callback.
        /// </summary>
        public void WatchAds()
        {
            GameDialogUIConroller dialog = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            dialog.SetActive(false);

            AutoMonoSingleton<AdvertisementManager>.Instance.SetRewardCallback(AddEnergy);
            AutoMonoSingleton<AdvertisementManager>.Instance.RequestAdvertise(AdvertiseTypes.REWARDED_VIDEO);
        }

        private void AddEnergy()
        {
            _timeContoller._playerEnergy.Metric.CurrentValue += 20;
        }

        /// <summary>
        /// Costs 2 gold and refills energy to MaxValue; with less than 2 gold, the only effect is
        /// that the dialog closes.
        /// </summary>
        public void SpentCoin()
        {
            GameDialogUIConroller dialog = GameDialog.Instance.GetDialog(GameDialog.Size.Small);
            dialog.SetActive(false);

            if (Wallet.GetCurrency("GOLD") >= 2)
            {
                Wallet.Spend("GOLD", 2);
                _timeContoller._playerEnergy.Metric.CurrentValue = _timeContoller._playerEnergy.Metric.MaxValue;
            }
        }
    }

    public class PathSaveController : LogicComponent<PathManager>
    {
        /// <summary>
        /// The DataBasePrefs key that holds the trip XML.
        /// </summary>
        const string PAT_MANAGER_KEY = "PATH_MANAGER";

        private void OnEnable()
        {
            Patterns.SaveSystems.SaveController.OnSave += Save;
            Patterns.SaveSystems.SaveController.OnLoad += Load;
        }

        private void OnDisable()
        {
            Patterns.SaveSystems.SaveController.OnSave -= Save;
            Patterns.SaveSystems.SaveController.OnLoad -= Load;
        }

        /// <summary>
        /// Writes whatever Data holds on each save event; the id argument is not used.
        /// </summary>
        [ContextMenu("SaveGameFiles")]
        private void Save(int id)
        {
            string xmlString = Patterns.Base.XmlSerial.GetXML(Entity.Data);
            Debug.Log(xmlString);
            DataBasePrefs.WriteKey(PAT_MANAGER_KEY, xmlString);
        }

        /// <summary>
        /// A missing key or an empty string leaves the state unchanged. Otherwise the parsed
        /// PathData is passed to the manager's SetActive.
        /// </summary>
        [ContextMenu("Load")]
        private void Load(int id)
        {
            if (!DataBasePrefs.HasKey(PAT_MANAGER_KEY))
            {
                return;
            }

            string xmlString = DataBasePrefs.GetKey<string>(PAT_MANAGER_KEY);

            if (string.IsNullOrEmpty(xmlString))
            {
                Debug.LogWarning("SaveGameFiles Not Found;");
                return;
            }

            var obj = Patterns.Base.XmlSerial.SafeParceXML<PathData>(xmlString);
            // A trip under way goes on with the boat of the world, and the player steps aboard it again.
            var boat = obj != null ? FindObjectOfType<Game.Interaction.GameInteractables.BoatInteractable>() : null;
            if (boat) BoatManager.Instance.boatController = boat.Entity;
            Entity.Data = obj;
            Entity.SetActive(obj);
            if (boat) boat.Board();
        }

        public void Delete()
        {
            DataBasePrefs.DeleteKey(PAT_MANAGER_KEY);
        }
    }
}
