/*
 * Spawn pops a parked instance of the prefab, or instantiates one and records its prefab. It then
 * adds the instance to that prefab's out-of-pool list, counts the spawn and activates it. Despawn
 * reverses this only for pool-made instances that are still out: it deactivates them, parents them
 * under the pool and parks them again. The per-instance spawn count lets a delayed despawn tell
 * whether the object was handed out again in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Systems.Pool
{
    /// <summary>
    /// Reuses instances of prefabs: Despawn deactivates an instance and keeps it under the pool,
    /// Spawn hands back a kept instance of the same prefab before instantiating a new one. Objects
    /// the pool did not make are only deactivated by Despawn.
    /// </summary>
    public class SmartPool : AutoMonoSingleton<SmartPool>
    {
        /// <summary>
        /// Parked instances per prefab. Stack order means the most recently despawned instance is
        /// reused first.
        /// </summary>
        private readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>
        /// Instances per prefab that are currently out of the pool. Despawn removing an instance
        /// from here is what marks it as returned.
        /// </summary>
        private readonly Dictionary<GameObject, List<GameObject>> _spawned = new Dictionary<GameObject, List<GameObject>>();
        /// <summary>
        /// Filled only when the pool instantiates. Having an entry is what makes an object count as
        /// pool-made.
        /// </summary>
        private readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Times each instance has been handed out, compared by DespawnLater.
        /// </summary>
        private readonly Dictionary<GameObject, int> _spawnCount = new Dictionary<GameObject, int>();

        #region Spawn

        public GameObject Spawn(GameObject prefab)
        {
            if (prefab == null)
            {
                Debug.LogWarning("[SmartPool] Spawn of a null prefab");
                return null;
            }

            GameObject instance = null;
            Stack<GameObject> free;
            if (_free.TryGetValue(prefab, out free))
            {
                // Destroyed objects compare equal to null in Unity, so parked instances destroyed
                // meanwhile are popped and skipped.
                while (free.Count > 0 && instance == null)
                {
                    instance = free.Pop();
                }
            }

            if (instance == null)
            {
                instance = Instantiate(prefab);
                // Instantiate appends "(Clone)" to the name; this keeps the prefab's name instead.
                instance.name = prefab.name;
                _prefabOf[instance] = prefab;
            }
            else
            {
                // Despawn parented the instance under the pool, so it is moved back to the scene
                // root. Its transform keeps its last values unless an overload sets them.
                instance.transform.SetParent(null);
            }

            List<GameObject> spawned;
            if (!_spawned.TryGetValue(prefab, out spawned))
            {
                spawned = new List<GameObject>();
                _spawned[prefab] = spawned;
            }
            spawned.Add(instance);

            int count;
            // A new instance has no entry, so count stays 0 and its first spawn stores 1.
            _spawnCount.TryGetValue(instance, out count);
            _spawnCount[instance] = count + 1;

            instance.SetActive(true);
            return instance;
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            var instance = Spawn(prefab);
            if (instance != null)
            {
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }
            return instance;
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            var instance = Spawn(prefab, position, rotation);
            if (instance != null)
            {
                // Keeping the world pose preserves the position and rotation just set.
                instance.transform.SetParent(parent, true);
            }
            return instance;
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localScale)
        {
            var instance = Spawn(prefab);
            if (instance != null)
            {
                // With worldPositionStays false, the current local position and rotation are
                // applied relative to the new parent.
                instance.transform.SetParent(parent, false);
                instance.transform.localScale = localScale;
            }
            return instance;
        }

        /// <summary>
        /// Spawns the prefab at this Resources path.
        /// </summary>
        public GameObject Spawn(string resourcePath)
        {
            // If nothing loads, null is passed on, so Spawn logs a second warning and returns
            // null.
            return Spawn(Load(resourcePath));
        }

        public GameObject Spawn(string resourcePath, Vector3 position, Quaternion rotation, Transform parent, Vector3 localScale)
        {
            var instance = Spawn(Load(resourcePath), position, rotation, parent);
            if (instance != null)
            {
                instance.transform.localScale = localScale;
            }
            return instance;
        }

        /// <summary>
        /// Spawns the prefab's GameObject and returns the same component on the instance.
        /// </summary>
        public T Spawn<T>(T prefab) where T : Component
        {
            if (prefab == null)
            {
                Debug.LogWarning("[SmartPool] Spawn of a null prefab " + typeof(T).Name);
                return null;
            }
            var instance = Spawn(prefab.gameObject);
            // Null if the instance does not carry a T.
            return instance != null ? instance.GetComponent<T>() : null;
        }

        /// <summary>
        /// The first live instance of the prefab that is out of the pool, or null.
        /// </summary>
        public GameObject GetSpawned(GameObject prefab)
        {
            List<GameObject> spawned;
            if (prefab == null || !_spawned.TryGetValue(prefab, out spawned))
            {
                return null;
            }
            // Removes destroyed instances. Because the list keeps insertion order, the result is
            // the earliest-spawned instance still out.
            spawned.RemoveAll(x => x == null);
            return spawned.Count > 0 ? spawned[0] : null;
        }

        private GameObject Load(string resourcePath)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null)
            {
                Debug.LogWarning("[SmartPool] No prefab in Resources at " + resourcePath);
            }
            return prefab;
        }

        #endregion

        #region Despawn

        public void Despawn(GameObject instance)
        {
            if (instance == null)
            {
                return;
            }

            GameObject prefab;
            if (!_prefabOf.TryGetValue(instance, out prefab))
            {
                // Objects the pool did not make are not parked, so later Spawn calls never reuse
                // them.
                instance.SetActive(false);
                return;
            }

            List<GameObject> spawned;
            // Without this check a second Despawn would push the instance twice, and two Spawn
            // calls could return the same object.
            if (!_spawned.TryGetValue(prefab, out spawned) || !spawned.Remove(instance))
            {
                // Already back in the pool.
                return;
            }

            instance.SetActive(false);
            instance.transform.SetParent(transform, false);

            Stack<GameObject> free;
            if (!_free.TryGetValue(prefab, out free))
            {
                free = new Stack<GameObject>();
                _free[prefab] = free;
            }
            free.Push(instance);
        }

        /// <summary>
        /// Despawns the instance after the delay, unless it was despawned and spawned again since.
        /// </summary>
        public void Despawn(GameObject instance, float delay)
        {
            if (instance == null)
            {
                return;
            }
            int count;
            // Example: the instance has count 1 and Despawn(x, 2) captures 1. If it is despawned
            // and spawned again within 2 s, the count becomes 2 and the delayed despawn is
            // skipped.
            _spawnCount.TryGetValue(instance, out count);
            StartCoroutine(DespawnLater(instance, delay, count));
        }

        private IEnumerator DespawnLater(GameObject instance, float delay, int spawnCount)
        {
            // WaitForSeconds runs on scaled time, so the delay stretches or stalls with
            // Time.timeScale.
            yield return new WaitForSeconds(delay);
            int count;
            _spawnCount.TryGetValue(instance, out count);
            // If the count is unchanged but the instance was already despawned, Despawn returns at
            // its out-of-pool check.
            if (instance != null && count == spawnCount)
            {
                Despawn(instance);
            }
        }

        /// <summary>
        /// Despawns every pooled instance that is a direct child of the root.
        /// </summary>
        public void DespawnAll(Transform root)
        {
            if (root == null)
            {
                return;
            }
            // Children are collected first because each Despawn reparents its instance under the
            // pool, which would shift root's child indices during the loop.
            var children = new List<GameObject>();
            for (int i = 0; i < root.childCount; i++)
            {
                var child = root.GetChild(i).gameObject;
                // Only direct children are checked, and children the pool did not make are left
                // untouched.
                if (_prefabOf.ContainsKey(child))
                {
                    children.Add(child);
                }
            }
            foreach (var child in children)
            {
                Despawn(child);
            }
        }

        #endregion
    }
}
