/*
 * Keeps one pooled pointer object above each target in the tracking list. Each frame, Update
 * spawns pointers for new targets and despawns those whose target has left the list. It then moves
 * every pointer to its target's position plus half the tracked Size.
 */
using UnityEngine;
using System.Collections.Generic;
using Patterns.Portable.Singletons;
using System.Linq;
using Systems.Pool;
using Game.UI;

public class GlobalMapPointers : SingletonMono<GlobalMapPointers>
{
    public GameObject Prefab;
    public Transform Camera;
    public Dictionary<Transform, GameObject> SpawnedPointers = new Dictionary<Transform, GameObject>();

    [SerializeField]
    TrackingList _trackingList;

    void Start()
    {

    }
    void Update()
    {
        // Both query results are copied to lists first because Spawn and Despawn modify the
        // dictionary being queried.
        var spawn = _trackingList.Modules.Where(x => !SpawnedPointers.ContainsKey(x.Target)).ToList();
        foreach (var item in spawn)
        {
            Spawn(item);
        }

        var despawn = SpawnedPointers.Where(x => _trackingList.Modules.All(track => track.Target != x.Key)).ToList();
        foreach (var item in despawn)
        {
            Despawn(item.Key);
        }

        // Runs after the spawn pass, so each module's target already has a pointer entry here.
        foreach (var item in _trackingList.Modules)
        {
            Vector3 newPosition = item.Target.position;
            if (item)
            {
                newPosition += item.Size / 2f;
            }

            SpawnedPointers[item.Target].transform.position = newPosition;
        }
    }

    public void Spawn(TrackingObject trackingObject)
    {
        bool isExist = SpawnedPointers.ContainsKey(trackingObject.Target);

        if (!isExist)
        {
            // The 25-unit lift is overwritten later in the same Update by the positioning loop.
            var p = AutoMonoSingleton<SmartPool>.Instance.Spawn(Prefab, trackingObject.Target.position + Vector3.up * 25, Quaternion.identity);

            var ptrController = p.GetComponent<PointerUIController>();
            if (ptrController)
            {
                ptrController.SetIcon(trackingObject.Sprite);
                p.transform.position += trackingObject.Size / 2f;
                // Points the pointer toward the Camera transform.
                ptrController.lookAt.TargetTargetTransform = Camera;
            }

            SpawnedPointers.Add(trackingObject.Target, p);
        }
    }

    /// <summary>
    /// Targets without a pointer are ignored.
    /// </summary>
    public void Despawn(Transform tracking)
    {
        GameObject poiner;
        bool isExist = SpawnedPointers.TryGetValue(tracking, out poiner);

        if (isExist)
        {
            SpawnedPointers.Remove(tracking);
            AutoMonoSingleton<SmartPool>.Instance.Despawn(poiner);
        }
    }
}
