/*
 * Keeps a set of creatures under one object. Awake collects every child SmartAI as a member,
 * activates it, binds it to this group and picks a leader. It then destroys any member whose saved
 * respawn time has not yet passed. Members are tracked in ActiveAIs, and each member's
 * OnDieHandler is subscribed so that its death removes it from the list. LateUpdate prunes
 * destroyed members and looks for a leader when none is usable. On every save, one record is
 * written per living member. SpawnAi refills the group, reusing existing members and drawing extra
 * ones from the pool, once the respawn time of a member that died (or was loaded dead) has passed.
 */
using Game.Environment;
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.DataBase;
using Patterns.Portable;
using Patterns.RangedFloat;
using Patterns.SaveSystems;
using static Patterns.Portable.Extensions.ArraysExtensions;
using Patterns.Portable.Singletons;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Systems.Pool;
using Systems.TimeManager;

namespace Game.SmartAI
{
    using SmartAI = Game.Environment.SmartAI.SmartAI;

    public class SmartAIGroup : ComponentsManagerBase
    {
        /// <summary>
        /// Upper bound for SpawnAi's random count; GetPreseted overwrites it with the number of
        /// child creatures.
        /// </summary>
        public int MaxActiveAIs = 3;

        public List<SmartAI> ActiveAIs = new List<SmartAI>();

        public RangedFloatValue PatrolDistanceFactor = new RangedFloatValue(0, 2, 1);

        public GameObject[] possibleCreeps;

        [SerializeField]
        private GameObject _currentAI;
        /// <summary>
        /// The prefab is chosen lazily, at random from possibleCreeps, and then kept.
        /// </summary>
        public GameObject CurrentAI
        {
            get
            {
                if (_currentAI == null)
                {
                    _currentAI = possibleCreeps.PeekRandom();
                }

                return _currentAI;
            }
        }

        [SerializeField]
        private ConstantInstanceID _constantInstanceId;
        [SerializeField]
        public ConstantInstanceID ConstantInstanceId {
            get {
                if (!_constantInstanceId) {
                    _constantInstanceId = GetComponent<ConstantInstanceID>();
                }
                return _constantInstanceId;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            InitializeMembers();
            // Must run after InitializeMembers, because saved records are matched against the
            // ActiveAIs that GetPreseted fills.
            OnLoadHandler(SaveController.GlobalSaveId);
        }

        private void InitializeMembers()
        {
            // Without an instance id, no members are collected, so nothing is saved or restored
            // for this group.
            if (!ConstantInstanceId) { Debug.LogWarning("Cant Spawn Creeps. No Instance SaveGameFiles."); return; }
            GetPreseted();
            foreach(var ai in ActiveAIs)
            {
                if (ai == null) { continue; }
                ai.SetActive(true);
                ai.FirstOrCreate<SmartAIGroupPart>().Initialize(this);
            }
            ChooseLeader();
        }

        private void OnEnable()
        {
            // The save hook exists only while the group is enabled and is removed in OnDisable.
            SaveController.OnSave += OnSaveHandler;
        }

        private void OnDisable()
        {
            SaveController.OnSave -= OnSaveHandler;
        }
        private void LateUpdate()
        {
            // Members destroyed by the load handler compare equal to null in Unity and are removed
            // here before the leader is checked.
            ActiveAIs.RemoveAll(x => x == null);
            if (!_leaderAI || !_leaderAI.gameObject.activeInHierarchy)
            {
                // A leader creature that is switched off gives way; a leader with no SmartAI,
                // such as the player leading the tamed animals, is kept.
                if (_leaderAI) { _leader = null; }
                ChooseLeader();
            }
        }

        #region LeaderProperty
        [SerializeField]
        private Transform _leader;
        public Transform Leader {
            get {
                if (_leader == null)
                {
                    ChooseLeader();
                }
                return _leader;
            }
            // Clears the cached SmartAI so that LeaderAI reads it again from the new transform.
            set {
                _leaderAI = null;
                _leader = value;
            }
        }

        private SmartAI _leaderAI;
        public SmartAI LeaderAI {
            get {
                if (!_leaderAI && Leader)
                {
                    _leaderAI = Leader.GetComponent<SmartAI>();
                }
                return _leaderAI;
            }
        }
        public void ChooseLeader()
        {
            // An existing _leader is kept. Only when none is set does the first member with an
            // active damage receiver become leader; if none qualifies, both fields stay empty.
            if (_leader != null) { return; }
            _leaderAI = ActiveAIs.FirstOrDefault(x => x != null && x.DamageReciever != null && x.DamageReciever.IsActive);
            if (_leaderAI == null) { return; }
            _leader = _leaderAI.transform;
        }
        #endregion

        #region Methods
        public void SpawnAi(GameObject prefab)
        {
            // The integer Random.Range excludes its maximum, so MaxActiveAIs 3 yields 1, 2 or 3
            // creatures.
            int maxRandomAI = Random.Range(1, MaxActiveAIs + 1);
            for (int i = 0; i < maxRandomAI; i++)
            {
                if (prefab == null)
                {
                    Debug.LogWarning("Missing prefab");
                    continue;
                }

                Vector3 position = transform.position;
                NavMeshHit hit;
                // Samples within 5 units of a random point up to 2 units from the group, on area
                // mask 1. On failure the new creature starts at the group's origin.
                if (NavMesh.SamplePosition(transform.position + Random.insideUnitSphere * 2, out hit, 5, 1))
                {
                    position = hit.position;
                }
                // Slots beyond the current members get a pooled instance parented under the group
                // at full health. Existing slots are reactivated with full health, their group
                // binding and their collider.
                if (i >= ActiveAIs.Count)
                {
                    SmartAI instance = SmartPool.Instance.Spawn(prefab, position, Quaternion.identity).GetComponent<SmartAI>();
                    instance.transform.SetParent(transform);
                    AddMember(instance);
                    instance.DamageReciever.Health.CurrentValue = instance.DamageReciever.Health.MaxValue;
                }
                else
                {
                    ActiveAIs[i].SetActive(true);
                    ActiveAIs[i].DamageReciever.Health.CurrentValue = ActiveAIs[i].DamageReciever.Health.MaxValue;
                    ActiveAIs[i].GroupPart.Initialize(this);
                    ActiveAIs[i].DamageReciever.RigidCollider.enabled = true;
                }
            }
            // Every member is repositioned, including those beyond the rolled count, which this
            // method does not reactivate.
            foreach (SmartAI instance in ActiveAIs)
            {
                NavMeshHit hit;
                if (NavMesh.SamplePosition(transform.position + Random.insideUnitSphere * 2, out hit, 5, 1))
                {
                    instance.transform.position = hit.position;
                }
                else
                {
                    Debug.LogWarning("NavMeshHit");
                }
            }
        }

        public void AddMember(SmartAI ai)
        {
            // A creature that already belongs to a group, this one included, is first removed
            // there. That also drops its old death subscription, so a single subscription remains
            // afterwards.
            if (ai.GroupPart != null && ai.GroupPart.Group)
            {
                ai.GroupPart.Group.RemoveMember(ai);
            }
            if (!ActiveAIs.Contains(ai))
            {
                ActiveAIs.Add(ai);
            }
            else
            {
                Debug.LogWarning("[SmartAIGroup] Try To Add Existing!");
            }
            ai.FirstOrCreate<SmartAIGroupPart>().Initialize(this);
            // Re-enables the collider, because SpawnAi reuses members.
            ai.FirstOrCreate<CombatSystem.DamageReciever>().RigidCollider.enabled = true;
            ai.OnDieHandler += RemoveMember;
        }

        /// <summary>
        /// Runs through OnDieHandler when a member dies, and from AddMember when a creature changes
        /// group.
        /// </summary>
        public void RemoveMember(SmartAI ai)
        {
            Debug.Log("[SmartAiGroup] RemoveMember");
            ActiveAIs.Remove(ai);
            ai.GroupPart.Initialize(this);
            ai.OnDieHandler -= RemoveMember;
            // A member that died is made up for once the respawn time its death saved has passed.
            if (!ai.DamageReciever.IsActive) { StartCoroutine(Respawn(TimeManager.CurrentDateTime.AddSeconds(ai.Balance.RespawnTime))); }
        }

        private System.Collections.IEnumerator Respawn(System.DateTime time)
        {
            yield return new WaitUntil(() => System.DateTime.Compare(TimeManager.CurrentDateTime, time) > 0);
            SpawnAi(CurrentAI);
        }

        public bool HasMember(SmartAI ai)
        {
            if (ai == null) { return false; }
            return ActiveAIs.Contains(ai);
        }

        public bool HasMember(Transform tr)
        {
            if (tr == null) { return false; }
            return ActiveAIs.Any(x => x.transform == tr);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Dead members are skipped; their record, with its respawn time, is written by the
        /// creature's own death handler.
        /// </summary>
        void OnSaveHandler(int id)
        {
            if (!this.ConstantInstanceId) { return; }
            List<SmartAISaveData> records = new List<SmartAISaveData>();
            foreach (SmartAI ai in ActiveAIs)
            {
                if (!ai.DamageReciever.IsActive) { continue; }
                SmartAISaveData record = new SmartAISaveData(ai);
                records.Add(record);
            }
            DataBaseManager.GameDataBase.Write(records);
        }

        public void OnLoadHandler(int id)
        {
            if (ConstantInstanceId == null) { return; }
            SmartAISaveData[] recs = DataBaseManager.GameDataBase
                .Table<SmartAISaveData>()
                .Where(rec => rec != null && rec.GroupInstanceId == ConstantInstanceId.HandlerId)
                .ToArray();
            for (int i = 0; i < recs.Length; i++)
            {
                // Records are matched to current members by HandlerId, so records for creatures
                // not present are ignored. The time rule is the same as in SmartAI.LoadHandler.
                SmartAI ai = ActiveAIs.FirstOrDefault(x => x.ConstantInstanceId.HandlerId == recs[i].HandlerId);
                if (ai && !string.IsNullOrEmpty(recs[i].RespawnTime))
                {
                    System.DateTime dt = System.DateTime.Parse(recs[i].RespawnTime);
                    if (System.DateTime.Compare(TimeManager.CurrentDateTime, dt) <= 0)
                    {
                        Destroy(ai.gameObject);
                        StartCoroutine(Respawn(dt));
                    }
                }
            }
        }
        #endregion

        #region Editor Methods
        /// <summary>
        /// Rebuilds the member list from all child creatures, inactive ones included. It then makes
        /// one random member the only spawn prefab and sets the spawn maximum to the child count.
        /// </summary>
        [ContextMenu("GetPreseted")]
        void GetPreseted()
        {
            ActiveAIs.Clear();
            SmartAI[] smartAIs = GetComponentsInChildren<SmartAI>(true);
            foreach(SmartAI ai in smartAIs) { AddMember(ai); }
            if (ActiveAIs.Count > 0)
            {
                possibleCreeps = new GameObject[] { ActiveAIs.PeekRandom().gameObject };
            }
            MaxActiveAIs = smartAIs.Length;
        }
        #endregion
    }
}
