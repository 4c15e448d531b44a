/*
 * Stores free-standing pieces as SerialObject rows in the game database, keyed by instance id and
 * by name cut at the first '(', and rebuilds them on load. LoadLocation spawns each row's prefab
 * from the pool and restores its position, rotation and name. For build pieces it puts the saved
 * id back on the ConstantInstanceID and places the piece with add = false, so the row is not
 * written twice.
 */
#region

using System.Linq;
using Game.DataBase;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

#endregion

namespace Game.BuildSystem
{
    public static class BuildSaveModule
    {
        public static void Add(GameObject go, int instanceId)
        {
            // The name is cut at the first '(' so a clone suffix stays out of the prefab key used
            // later by GetPrefab.
            var objectName = go.name.Split('(')[0];
            var element = new SerialObject(instanceId, objectName, go);
            DataBaseManager.GameDataBase.WriteSingle(element);
        }

        public static void Remove(GameObject go, int instanceId)
        {
            var objectName = go.name.Split('(')[0];
            var element = new SerialObject(instanceId, objectName, go);
            // The row to delete is built the same way as in Add, from the same id and cut name.
            DataBaseManager.GameDataBase.Delete<SerialObject>(element);
        }

        public static bool HasObject(int instanceId)
        {
            return DataBaseManager.GameDataBase.Table<SerialObject>().Any(x => x.InstanceId == instanceId);
        }

        public static void LoadLocation(int i)
        {
            foreach (var wallElement in DataBaseManager.GameDataBase.Table<SerialObject>())
            {
                var go = AutoMonoSingleton<SmartPool>.Instance.Spawn(
                    SingletonMono<PrefabsManager>.Instance.GetPrefab(wallElement.ObjectId));
                // A row whose prefab does not spawn is skipped, and the loop continues with the
                // next row.
                if (!go)
                {
                    continue;
                }

                go.transform.position = wallElement.ParsedPosition;
                go.transform.rotation = Quaternion.Euler(wallElement.EulerRotation);
                go.name = wallElement.ObjectId;

                //IF ITS A BUILDING THING OTHERWISE IMPORTANT IS SAVEGAMEFILE
                var buildObject = go.GetComponent<BuildObject>();
                if (buildObject == null)
                {
                    // Objects without a BuildObject keep only the restored transform and name.
                    continue;
                }
                var saveObject = buildObject.ConstantInstanceId;
                if (saveObject != null)
                {
                    saveObject.HandlerId = wallElement.InstanceId;
                }

                buildObject.Place(saveObject, false);
            }
        }
    }
}
