using System;
using System.Collections.Generic;
using Game.BuildSystem;
using Game.Character;
using Game.Character.PersonEquip;
using Game.Constants;
using Game.Craft;
using Game.Craft.Workbenches;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Fishing;
using Game.Interaction;
using Game.Inventory;
using Game.Player;
using Game.UI;
using Game.UI.Craft;
using HelperSystem.Data;
using Patterns.Portable.UI.UIController;
using UnityEngine;

namespace HelperSystem
{
    /// <summary>
    /// Remembers which helper events were received. Events are added directly with AddEvent, or
    /// found each frame by probes: a probe that returns true adds its event.
    /// </summary>
    public class HelperEventListener : MonoBehaviour
    {
        private readonly HashSet<HelperEventType> _recieved = new HashSet<HelperEventType>();
        private readonly List<KeyValuePair<HelperEventType, Func<bool>>> _probes = new List<KeyValuePair<HelperEventType, Func<bool>>>();

        public event Action<HelperEventType> OnEventRecieved;

        /// <summary>
        /// The game's own events: the HUD shown by the game canvas, the inventory, craft, store and fishing
        /// screens shown in the game's UI, crouching, running, low stats, what is in reach, equips, crafts,
        /// placed workbenches and the player's level ups.
        /// </summary>
        private void Awake()
        {
            AddProbe(HelperEventType.InterfaceHudOpen, () => GameUIManager.HasInstance &&
                GameUIManager.Instance.GetController<GameCanvasUIController>() is GameCanvasUIController canvas &&
                canvas.gameObject.activeInHierarchy && canvas.Hud && canvas.Hud.activeInHierarchy);
            AddProbe(HelperEventType.InterfaceInventoryOpen, Shown<InventoryMenuUIController>);
            AddProbe(HelperEventType.InterfaceCraftOpen, Shown<CraftingMenuUIController>);
            AddProbe(HelperEventType.InterfaceStoreOpen, Shown<ShopCanvasUIController>);
            AddProbe(HelperEventType.FishingTap, Shown<FishingPullUIController>);
            AddProbe(HelperEventType.Crouch, () => InputData.IsCrouch);
            AddProbe(HelperEventType.Run, () => PlayerObject.HasInstance && InputData.ActiveState == MoveState.Run &&
                PlayerObject.Instance.Input._controller.Velocity.sqrMagnitude > 0.01f);
            AddProbe(HelperEventType.StatsLowFood, () => Started() && PlayerObject.Instance.Metrics.IsLowHunger());
            AddProbe(HelperEventType.StatsLowWater, () => Started() && PlayerObject.Instance.Metrics.IsLowWater());
            AddProbe(HelperEventType.AbleToInteract, () => InteractionTrigger.HasInstance && InteractionTrigger.Instance.Closest);
            AddProbe(HelperEventType.InteractionHasTarget, () => InteractionTrigger.HasInstance && InteractionTrigger.Instance.Closest &&
                InteractionTrigger.Instance.Closest.GetComponentInParent<EnvironmentObject>());
            AddProbe(HelperEventType.InventoryHasEquipableItem, () => ItemStorageManager.HasInstance &&
                ItemStorageManager.Instance.inventoryStorage.AllRecords.Exists(r => r.Id.ToItemType() == ItemTypes.Armour || r.Id.ToItemType() == ItemTypes.Weapon));
        }

        /// <summary>
        /// The player that started: its stats are set (a saved player's load when it starts).
        /// </summary>
        private bool Started()
        {
            return PlayerObject.HasInstance && PlayerObject.Instance == _startedPlayer;
        }

        private PlayerObject _startedPlayer;

        private void OnPlayerStart()
        {
            _startedPlayer = PlayerObject.Instance;
        }

        /// <summary>
        /// True while a T of the game's UI is shown.
        /// </summary>
        private static bool Shown<T>() where T : UIController
        {
            return GameUIManager.HasInstance && GameUIManager.Instance.GetControllerRecursive<T>() is T controller && controller.gameObject.activeInHierarchy;
        }

        private void OnEnable()
        {
            PlayerLevelManager.OnLevelUp += OnLevelUp;
            PlayerObject.OnPlayerStart += OnPlayerStart;
            EquipController.OnRecordEquiped += OnRecordEquiped;
            CraftCheckUIController.OnCraftInfoSet += OnCraftInfoSet;
            CraftManager.OnCraftFinished += OnCraftFinished;
            BuildController.OnStructurePlaced += OnStructurePlaced;
        }

        private void OnDisable()
        {
            PlayerLevelManager.OnLevelUp -= OnLevelUp;
            PlayerObject.OnPlayerStart -= OnPlayerStart;
            EquipController.OnRecordEquiped -= OnRecordEquiped;
            CraftCheckUIController.OnCraftInfoSet -= OnCraftInfoSet;
            CraftManager.OnCraftFinished -= OnCraftFinished;
            BuildController.OnStructurePlaced -= OnStructurePlaced;
        }

        /// <summary>
        /// A weapon equipped, by its attack type (the bucket's is none of the named ones, it goes by its name).
        /// </summary>
        private void OnRecordEquiped(ItemRecord record, bool isEquiped, IEquipable equipable)
        {
            if (!isEquiped || !(equipable is Weapon weapon)) return;
            if (weapon.Name != null && weapon.Name.Contains(Game.Character.PlayerAttack.AttackBucketState.BucketName)) AddEvent(HelperEventType.WeaponBucketEquiped);
            else if (weapon.AttackType == AttackType.Bow || weapon.AttackType == AttackType.Crossbow) AddEvent(HelperEventType.WeaponBowEquiped);
            else if (weapon.AttackType == AttackType.Fishing) AddEvent(HelperEventType.WeaponFishingRodEquiped);
            else if (weapon.AttackType <= AttackType.Torch) AddEvent(HelperEventType.EquipMeleeWeapon);
        }

        private void OnCraftInfoSet(bool canCraft)
        {
            if (canCraft) AddEvent(HelperEventType.CraftItemSelected);
        }

        private void OnCraftFinished()
        {
            AddEvent(HelperEventType.CraftFinished);
        }

        /// <summary>
        /// A placed workbench, by its type: the campfire, anvil, furnace and crafting table.
        /// </summary>
        private void OnStructurePlaced(BuildObject buildObject)
        {
            var module = buildObject ? buildObject.GetComponent<WorkbenchModule>() : null;
            if (module == null || module.WbBalances == null || module.WbBalances.Length == 0) return;
            switch (module.WbBalances[0].WorkbenchType)
            {
                case Workbench.Campfire: AddEvent(HelperEventType.WorkbenchEatPlaced); break;
                case Workbench.Anvil: AddEvent(HelperEventType.WorkbenchSmithyPlaced); break;
                case Workbench.Furnace: AddEvent(HelperEventType.WorkbenchStonePlaced); break;
                case Workbench.CraftingTable: AddEvent(HelperEventType.WorkbenchWoodPlaced); break;
            }
        }

        private void OnLevelUp(float level)
        {
            AddEvent(HelperEventType.PlayerLevelUp);
            if (level >= 3) AddEvent(HelperEventType.LevelUp3);
            if (level >= 5) AddEvent(HelperEventType.LevelUp5);
        }

        public void AddEvent(HelperEventType eventType)
        {
            if (_recieved.Add(eventType))
            {
                OnEventRecieved?.Invoke(eventType);
            }
        }

        public bool IsRecieved(HelperEventType eventType)
        {
            return _recieved.Contains(eventType);
        }

        public void AddProbe(HelperEventType eventType, Func<bool> probe)
        {
            if (probe != null)
            {
                _probes.Add(new KeyValuePair<HelperEventType, Func<bool>>(eventType, probe));
            }
        }

        /// <summary>
        /// Runs the probes of the events not yet received.
        /// </summary>
        public void UpdateLoop()
        {
            for (int i = 0; i < _probes.Count; i++)
            {
                var probe = _probes[i];
                if (!_recieved.Contains(probe.Key) && probe.Value())
                {
                    AddEvent(probe.Key);
                }
            }
        }

        /// <summary>
        /// Forgets every received event.
        /// </summary>
        public void Clean()
        {
            _recieved.Clear();
        }
    }
}
