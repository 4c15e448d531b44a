/*
 * Takes an object from the pool by its full name and places it under a root transform at a fixed
 * local offset.
 */
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Environment.SmartAI.Modules
{
    [System.Serializable]
    public class ResourcesSpawner
    {
        public string FullName;
        public Transform Root;
        public Vector3 Offset;

        public ResourcesSpawner(string fullName, Transform root, Vector3 offset)
        {
            FullName = fullName;
            Root = root;
            Offset = offset;
        }

        public GameObject Spawn()
        {
            // Root must be set before Spawn, since its scene and transform are used straight away.
            var instance = AutoMonoSingleton<SmartPool>.Instance.Spawn(FullName);
            SceneManager.MoveGameObjectToScene(instance, Root.gameObject.scene);
            instance.transform.SetParent(Root);
            // The local transform is fully reset, so each spawn sits the same way relative to
            // Root, whatever state the pool hands back.
            instance.transform.localPosition = Offset;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            return instance;
        }
    }
}
