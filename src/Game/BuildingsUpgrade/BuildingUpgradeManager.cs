/*
 * Runs the building upgrade flow. When an upgrade interactable raises OnSetActive, it is stored
 * and the panel opens, listing the recipe ingredients; the upgrade button shows only if they are
 * affordable. The panel's answer comes back through OnUpgradeConfirm. On yes, resources are
 * checked and discarded, and the building is swapped for the target prefab at the same pose. The
 * swap updates the matrix and the save data, and the old building is despawned.
 */
using System;
using System.Linq;
using Game.Craft;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Interaction.GameInteractables;
using Patterns.Portable.Singletons;
using Systems.Pool;
using UnityEngine;

namespace Game.BuildingsUpgrade
{
    public class BuildingUpgradeManager : MonoBehaviour
    {
        public BuildingUpgradeUIController _uiController;
        /// <summary>
        /// Static, so it is shared by all instances; it holds the last interactable that asked for
        /// an upgrade.
        /// </summary>
        public static BuildingUpgradeInteractable _activeUpgrade;

        private void OnEnable()
        {
            _uiController.SetActive(false);
            BuildingUpgradeInteractable.OnSetActive += ListenUpgrade;
            BuildingUpgradeUIController.OnUpgradeConfirm += ListenConfirmation;
        }

        private void OnDisable()
        {
            BuildingUpgradeInteractable.OnSetActive -= ListenUpgrade;
            BuildingUpgradeUIController.OnUpgradeConfirm -= ListenConfirmation;
        }

        public void ListenUpgrade(BuildingUpgradeInteractable sender)
        {
            _activeUpgrade = sender;
            AskForConrfimation(_activeUpgrade);
        }

        /// <summary>
        /// The panel closes for both answers. Resources are checked again because the inventory may
        /// have changed while the panel was open.
        /// </summary>
        public void ListenConfirmation(bool state)
        {
            _uiController.SetActive(false);

            if (state)
            {
                // The first UpgradeBalance whose SourceObjectId matches the stored building
                // supplies both the recipe and the target object.
                UpgradeBalance upgradeRecord = DataBaseManager.BalanceDataBase
                    .Table<UpgradeBalance>()
                    .FirstOrDefault(x => x.SourceObjectId == _activeUpgrade.SourceObjectId);

                CraftRecord[] resources = DataBaseManager
                    .BalanceDataBase
                    .Table<CraftRecord>()
                    .Where(rec => rec.RecepieId == upgradeRecord.RecepieId)
                    .ToArray();

                Debug.Log("[UpgradeManager]" + string.Format("RecepieId {0}; Records Count {1} ", upgradeRecord.RecepieId, resources.Length));


                if (CraftManager.HasEnoughResources(resources, 1))
                {
                    CraftManager.DiscardResources(resources, 1, false);
                    DoUpgrade(upgradeRecord);
                }
            }
        }



        public void AskForConrfimation(BuildingUpgradeInteractable upgrade)
        {
            _uiController.SetActive(true);


            UpgradeBalance upgradeRecord = DataBaseManager.BalanceDataBase
                    .Table<UpgradeBalance>()
                    .FirstOrDefault(x => x.SourceObjectId == upgrade.SourceObjectId);


            // Same recipe filter as in ListenConfirmation, here through GetRecords.
            CraftRecord[] resources = DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(rec => rec.RecepieId == upgradeRecord.RecepieId);

            Debug.Log("[UpgradeManager]" + string.Format("RecepieId {0}; Records Count {1} ", upgradeRecord.RecepieId, resources.Length));

            _uiController.SpawnRecepies(resources);
            _uiController.SetCanUpgrade(CraftManager.HasEnoughResources(resources, 1));
        }

        /// <summary>
        /// Order: spawn the target at the old position and rotation, hand over the old matrix slot,
        /// remove the old save entry by its HandlerId, place the new piece, then despawn the old
        /// one last so its data is still readable during the swap.
        /// </summary>
        public void DoUpgrade(UpgradeBalance upgradeRecord)
        {

            if (_activeUpgrade == null)
            {
                Debug.LogError("[UpgradeManager] Acrive Upgrade not found.");
            }

            if (upgradeRecord == null)
            {
                Debug.LogError("Upgrade Record not found.");
            }

            BuildSystem.BuildObject buildObject = _activeUpgrade.GetComponent<BuildSystem.BuildObject>();
            if (buildObject == null)
            {
                Debug.LogError("Build Object for replace not found.");
            }

            GameObject gameobject = AutoMonoSingleton<SmartPool>.Instance
                .Spawn(SingletonMono<PrefabsManager>.Instance
                .GetPrefab(Constants.GameConveter.ToName(upgradeRecord.TargetObjectId)), buildObject.transform.position, buildObject.transform.rotation);

            BuildSystem.BuildObject spawnedBuildObj = gameobject.GetComponent<BuildSystem.BuildObject>();

            SingletonMono<BuildSystem.Matrix.MatrixManager>.Instance.ReplaceElementWith(buildObject, spawnedBuildObj);
            BuildSystem.BuildSaveModule.Remove(_activeUpgrade.gameObject, buildObject.ConstantInstanceId.HandlerId);
            spawnedBuildObj.Place(null, true);



            AutoMonoSingleton<SmartPool>.Instance.Despawn(buildObject.gameObject);
        }
    }
}
