using System;
using System.Linq;
using Game.DataBase;
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.Player;
using Game.SmartAI;
using Systems.Pool;
using Systems.Seamless_World;
using UnityEngine;
using UnityEngine.SceneManagement;
using Patterns.SaveSystems;
using Patterns.Portable.Singletons;
using GameObject = UnityEngine.GameObject;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Game
{
    public class SmartAITameManager : MonoBehaviour
    {
        [SerializeField]
        private Environment.SmartAI.SmartAI[] avalibleAnimals;

        [SerializeField]
        SmartAIGroup _tamedGroup;

        [SerializeField]
        private SmartAIGroup TamedGroup
        {
            get
            {
                if (_tamedGroup == null) _tamedGroup = GetComponent<SmartAIGroup>();
                if (_tamedGroup == null) _tamedGroup = gameObject.AddComponent<SmartAIGroup>();

                return _tamedGroup;
            }
        }

        private void OnEnable()
        {
            PlayerObject.OnPlayerStart += OnPlayerStart;
            LocationManager.OnSceneLoaded += Load;
            LocationManager.OnSceneUnloaded += Unload;
            SmartAITame.OnTameThis += AddTame;
            SaveController.OnSave += Save;
        }

        private void OnDisable()
        {
            PlayerObject.OnPlayerStart -= OnPlayerStart;
            LocationManager.OnSceneLoaded -= Load;
            LocationManager.OnSceneUnloaded -= Unload;
            SmartAITame.OnTameThis -= AddTame;
            SaveController.OnSave -= Save;
        }

        public void OnPlayerStart()
        {
            TamedGroup.Leader = PlayerObject.Instance.Attack.transform;
        }

        #region GROUP

        public void AddTame(SmartAITame tame)
        {
            tame.Entity.OnDieHandler += RemoveTame;
            TamedGroup.AddMember(tame.Entity);
            var tamedAnimalState = new TamedAnimalSaveData(tame);
            DataBaseManager.GameDataBase.WriteSingle(tamedAnimalState, true);
        }

        public void RemoveTame(Environment.SmartAI.SmartAI smartAi)
        {
            smartAi.OnDieHandler -= RemoveTame;
            TamedGroup.RemoveMember(smartAi);
            var tamedAnimalState = new TamedAnimalSaveData(smartAi.Tame);
            DataBaseManager.GameDataBase.Delete(tamedAnimalState);
        }

        #endregion

        #region SAVE LOAD

        private void Save(int id)
        {
            var saveRecords = TamedGroup.ActiveAIs.Select(x => new TamedAnimalSaveData(x.FirstOrDefault<SmartAITame>())).ToArray();
            if (!saveRecords.Any()) return;
            DataBaseManager.GameDataBase.Update(saveRecords);
        }

        private void Load(string sceneName)
        {
            DataBaseManager.GameDataBase.DeleteCache<TamedAnimalSaveData>();
            var saveRecords =

                    DataBaseManager.GameDataBase.Table<TamedAnimalSaveData>().Where(x => x.Scene == sceneName)
                            .ToArray();
            
            if (saveRecords == null) return;
            foreach (var tamedAnimalState in saveRecords)
            {
                Debug.Log("[SmartAITameManager] Load: " + tamedAnimalState.PrefabName + " " + sceneName);
                var prefab = avalibleAnimals.FirstOrDefault(x => x.gameObject.name == tamedAnimalState.PrefabName.Split(' ')[0]);
                if (prefab == null) continue;
                var go = SmartPool.Instance.Spawn
                        (prefab.gameObject);
                
                
                go.transform.SetParent(null);
                

                SceneManager.MoveGameObjectToScene(go, gameObject.scene);
                
                var ai = go.GetComponent<Environment.SmartAI.SmartAI>();
                ai.Tame.Tame(tamedAnimalState);
                ai.SetActive(false);
                go.transform.position = tamedAnimalState.globalPosition;
                ai.SetActive(true);
            }
        }

        private void Unload(string sceneName)
        {
            Debug.Log("[SmartAITameManager] Unload (sceneName : " + sceneName);
            Save(SaveController.GlobalSaveId);
            var tamedGroupMembers = TamedGroup.ActiveAIs
                    .Where(x => string.Equals(x.ConstantInstanceId.Scene, sceneName,
                            StringComparison.CurrentCultureIgnoreCase)).ToList();
            foreach (var member in tamedGroupMembers)
            {
                TamedGroup.RemoveMember(member);
                SmartPool.Instance.Despawn(member.gameObject);
            }
        }

        #endregion
    }
}
