/*
 * Offers an "Upgrade" action on a building only when the balance database has an UpgradeBalance
 * row whose SourceObjectId matches this object's; using it just raises the static OnSetActive
 * event for whatever handles upgrades. SourceObjectId is filled in from the editor context menu by
 * looking the object's name up in UltimateData.
 */
using Game.BuildSystem;
using Game.Constants;
using Game.DataBase;
using Game.Environment;
using Patterns.Portable.SQLiteDatabase;
using System;
using System.Linq;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    /// <summary>
    /// Row type read from the balance database's UpgradeBalance table; only SourceObjectId is used
    /// here.
    /// </summary>
    public class UpgradeBalance
    {
        public int SourceObjectId { get; set; }
        public int TargetObjectId { get; set; }
        public int RecepieId { get; set; }
    }
    
    public class BuildingUpgradeInteractable : InteractableObject<ComponentsManager>
    {
        public static event Action<BuildingUpgradeInteractable> OnSetActive;

        public override bool IsActive => HasUpgrade;
        public override float InteractTime => .25f;
        public override string MenuName => "Upgrade";

        /// <summary>
        /// Tri-state cache: -1 not yet queried, 0 no upgrade row, 1 row found; the table is read
        /// once, so later SourceObjectId changes are not seen.
        /// </summary>
        int _hasUpgrade = -1;
        public bool HasUpgrade
        {
            get
            {
                if (_hasUpgrade == -1)
                {
                    var balance = DataBaseManager.BalanceDataBase.Table<UpgradeBalance>().FirstOrDefault(x => x.SourceObjectId == SourceObjectId);
                    _hasUpgrade = balance == null ? 0 : 1;
                }
                return _hasUpgrade == 1;
            }
        }

        [Tooltip("Source")]
        public string _sourceName;

        public int SourceObjectId;

        public override void Use()
        {
            if (OnSetActive != null)
            {
                OnSetActive(this);
            }
        }

        public string SourceName
        {
            get
            {
                if (!string.IsNullOrEmpty(_sourceName))
                {
                    // A stored name with a space or '(' is dropped and rebuilt from the GameObject
                    // name cut at the first ';', space or '(': "Forge (1)" gives "Forge".
                    if (_sourceName.Contains(' ') || _sourceName.Contains('('))
                    {
                        _sourceName = null;
                    }
                }

                if (string.IsNullOrEmpty(_sourceName))
                {
                    _sourceName = gameObject.name.Split(';', ' ', '(')[0];
                }
                return _sourceName;
            }
        }

        [ContextMenu("Editor : Initialize")]
        public void Initialize()
        {
            SourceObjectId = DataBaseManager.BalanceDataBase.Table<UltimateData>().Where(x => x.PropertyName == "Name").FirstOrDefault(x => x.Value == SourceName).Id;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Patterns.Base.SetLayerRecursive(gameObject, 29);
        }
    }
}
