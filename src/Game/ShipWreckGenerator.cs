/*
 * Spawns, saves and restores a cluster of wreck objects around one point and ties them to an
 * island info marker. SetActive(true) scatters a random layout from the data entries, and
 * SetActive(false) hands the objects to the pool. Save writes the active objects as JSON into
 * database prefs under a key built from the instance id. Load rebuilds that layout instead of
 * rolling a new one. The spawned list records what exists: Save reads it, and Despawn and
 * DestroyAll clear it.
 */
using Game.Constants;
using Game.Environment;
using Game.GlobalMap;
using Game.ShipWreck;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using Patterns.SaveSystems.Obsolete;
using Systems.Pool;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    public class ShipWreckGenerator : LogicComponent<WreckManager>
	{
        public float radius = 3f;

        public WreckData[] data;

        public ConstantInstanceID IdModule;

        public IslandInfo info;

        /// <summary>
        /// Prevents repeated SetActive calls with the same state from spawning or despawning twice.
        /// </summary>
        bool _isActive;

        public bool IsActive { get { return _isActive; } }

        public List<GameObject> spawned;

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        public void Initialize()
        {
            info.Initialize(new[] {new IslandData()
            {
                Danger = Danger.Safe,
                DisplayName = "Ship Wreck",
                PvpEnabled = false
            }});
            SetActive(false);
        }
        

        public void SetActive(bool state)
        {
            // The marker is updated before the early return, so it follows the requested state
            // even when nothing changes.
            info.SetActive(state);
            if (_isActive == state)
                return;

            if (state)
            {
                Spawn();
            }
            else
            {
                Despawn();
            }
            _isActive = state;
            
        }
        [ContextMenu("Spawn")]
        public void Spawn()
        {
            foreach (var item in data)
            {
                // Each of count attempts succeeds with probability chance. For example, count 4
                // and chance 0.25 give one object on average, and chance 0 never spawns.
                for (int i = 0; i < item.count; i++)
                {
                    if (Random.value < item.chance)
                    {
                        // Scaling by (1, 0, 1) drops the vertical part, so points fall in a flat
                        // disc of the given radius, then shifted by additivePosition.
                        var vector = transform.position + Vector3.Scale(Random.insideUnitSphere * radius, Vector3.one - Vector3.up)+item.additivePosition;
                        GameObject obj = Instantiate(item.obj, vector, Quaternion.Euler(item.rotation));
                        // Adds up to randomRotation, scaled by one random factor shared by all
                        // three axes and converted into the object's local space.
                        obj.transform.rotation *= Quaternion.Euler(obj.transform.InverseTransformVector(item.randomRotation * Random.value));
                        if (item.mat != null)
                        {
                            // Renderer.materials returns a copy of the array, so every slot is
                            // replaced and the array is assigned back.
                            var materials = obj.GetComponent<Renderer>().materials;
                            for (int j = 0; j < materials.Length; j++)
                            {
                                materials[j] = item.mat;
                            }
                            obj.GetComponent<Renderer>().materials = materials;
                        }
                        

                        // Each prefab needs a BoxCollider for the overlap test, which excludes the
                        // object's own box.
                        var box = obj.GetComponent<BoxCollider>(); 
                        var cols = Physics.OverlapBox(obj.transform.TransformPoint(box.center), Vector3.Scale(box.size, obj.transform.lossyScale)/2, obj.transform.rotation).Where(x => x != box).ToArray();
                      
                        // Tries up to 10 new positions while something overlaps; after that the
                        // object stays where the last try put it. Retries keep the rotation and
                        // ignore trigger colliders.
                        for (int it = 0; cols.Length>0 && it < 10; it++)
                        {
                           
                            vector = transform.position + Vector3.Scale(Random.insideUnitSphere * radius, Vector3.one - Vector3.up);
                            obj.transform.position = vector + item.additivePosition;
                            cols = Physics.OverlapBox(obj.transform.TransformPoint(box.center), Vector3.Scale(box.size, obj.transform.lossyScale) / 2, obj.transform.rotation,-1, QueryTriggerInteraction.Ignore).Where(x => x != box).ToArray();
                        }

                        obj.transform.parent = transform;
                        spawned.Add(obj);
                    }
                }

            }
        }

        /// <summary>
        /// Saved entries are matched to data by prefab name, and unmatched ones are skipped. Saved
        /// positions and rotations are used as stored, with no overlap test.
        /// </summary>
        public void Spawn(SerialArray arr)
        {
            foreach (var wreckData in arr.SerialObjects)
            {
                var wr =data.FirstOrDefault(x => x.obj.name == wreckData.ObjectName);
                if (wr == null)
                {
                    continue;
                }

                var obj = AutoMonoSingleton<SmartPool>.Instance.Spawn(wr.obj, wreckData.Position, wreckData.Rotation);

                if(wr.mat != null)
                {
                    var materials = obj.GetComponent<Renderer>().materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        materials[j] = wr.mat;
                    }
                    obj.GetComponent<Renderer>().materials = materials;
                }
                obj.transform.parent = transform;
                spawned.Add(obj);
            }

        }

        public void Despawn()
        {
            foreach (var item in spawned)
            {
                if (item)
                    AutoMonoSingleton<SmartPool>.Instance.Despawn(item);
            }
            spawned.Clear();
        }


        /// <summary>
        /// Editor action that destroys the objects outright instead of returning them to the pool.
        /// </summary>
        [ContextMenu("DestroyAll")]
        public void DestroyAll()
        {
            foreach (var item in spawned)
            {
                if (item)
                    DestroyImmediate(item);
            }
            spawned.Clear();
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.black;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
       
        public const string WRECK_KEY = "WRECK";

        public void Save()
        {
            // Only active objects are stored. Names are cut at the first '(', so an instance named
            // Rock(Clone) is saved as Rock, the prefab name Spawn(SerialArray) looks up.
            var arr = new SerialArray(
                   spawned
                       .Where(x => x.activeSelf).Select(x => new SerialObject(x, x.name.Split('(')[0], null)).ToArray()
               );

            var jsonAdvised = JsonUtility.ToJson(arr);
            DataBasePrefs.WriteKey(IdModule.HandlerId + WRECK_KEY, jsonAdvised);

        }

        public bool Load()
        {
                
            if (DataBasePrefs.HasKey(IdModule.HandlerId + WRECK_KEY))
            {
        
                var json = DataBasePrefs.GetKey<string>(IdModule.HandlerId + WRECK_KEY);
                var arr = JsonUtility.FromJson<SerialArray>(json);

                Spawn(arr);
                // Sets _isActive directly, because SetActive(true) would spawn a fresh random
                // layout on top of the restored one.
                _isActive = true;
                info.SetActive(_isActive);
                return true;
            }
            return false;
        }

        public void Delete()
        {
            DataBasePrefs.DeleteKey(IdModule.HandlerId + WRECK_KEY);
        }
       
	}
}
