/*
 * Upgrade confirmation panel. It shows or hides the panel, toggles the upgrade button, and fills a
 * slot list with one entry per recipe line showing owned and needed counts. The player's choice is
 * passed on through a static event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Constants;
using Game.Craft;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Inventory;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.Portable.UI.UISlot;
using Patterns.Portable.UI.UISlot.Modules;
using UnityEngine;

namespace Game.BuildingsUpgrade
{
    public class BuildingUpgradeUIController : UIController
    {
        public GameObject Panel;
        public GameObject _upgradeButton;
        public GameObject CloseButton;

        [SerializeField] private SpawnerUIModule _spawner;

        public override void SetActive(bool state)
        {
            Panel.SetActive(state);
        }

        public void SetCanUpgrade(bool state)
        {
            _upgradeButton.SetActive(state);
        }

        /// <summary>
        /// The spawner is cleared first so reopening the panel does not stack slots; null records
        /// leave the list empty.
        /// </summary>
        public void SpawnRecepies(CraftRecord[] records)
        {
            _spawner.Clear();

            if (records == null)
            {
                return;
            }

            foreach (CraftRecord record in records)
            {
                SimpleUISlot d = _spawner.Spawn();

                List<ItemRecord> itemRecords = AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => x.Id == record.ResourceId);
                // Counts are summed over every inventory stack with that id: stacks of 3 and 4
                // against a need of 10 show "7/10".
                int sum = itemRecords.Sum(x => x.Count);
                string txt = string.Format("{0}/{1}", sum, record.ResourceCount);

                d.Clear();
                d.Init(txt, GameConveter.ToSprite(record.ResourceId), Color.white);
                // Short entries are tinted by adding colour components, red (1,0,0,1) plus grey
                // (0.5,0.5,0.5,1), giving (1.5,0.5,0.5,2).
                d.SetTextColor(sum < record.ResourceCount ? Color.red + Color.grey : Color.white);

                // The record is passed back as obj, and clicking the slot opens the recipes that
                // produce that resource.
                d.SetCallback((s, obj) =>
                {
                    SingletonMono<CraftManager>.Instance.RecepiesUiController.CreateSlotsByResult(obj as CraftRecord);
                }, record);

            }
        }

        #region Static
        public static event Action<bool> OnUpgradeConfirm;

        /// <summary>
        /// Forwards the choice to OnUpgradeConfirm, which BuildingUpgradeManager handles; with no
        /// subscribers nothing happens.
        /// </summary>
        public void UpgradeButton(bool state)
        {
            if (OnUpgradeConfirm != null)
            {
                OnUpgradeConfirm(state);
            }
        }
        #endregion
    }
}
