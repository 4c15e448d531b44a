/*
 * A "Plant" interaction that opens the inventory's item-transfer screen bound to the farm module,
 * hidden while the farm's drop still has loot to gather. FarmSaveData holds a plot's instance id,
 * grow time and seed id.
 */
using System;
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment;
using Game.Player;
using Game.UI;
using Game.UI.Player;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class FarmInteractable : InteractableObject<FarmModule>
    {
        public override bool IsActive 
        { 
            get 
            {
                if (!base.IsActive) return false;

                var activeDrop = Entity.DropModule.FirstOrDefault<DropInteractable>();
                // True when the drop module has no DropInteractable or it is inactive, so planting
                // and gathering are never offered together.
                return (!activeDrop || !activeDrop.IsActive);
            }
        }
        public override float InteractTime => .25f;
        public override string MenuName => "Plant";

        public override void Use()
        {
            OpenInventory();
        }

        public void OpenInventory()
        {
            // Each SetActiveController call returns the opened controller, so the player canvas,
            // inventory menu and transfer panel open in that nesting order.
            ItemTransferUIController itemTransferUIController = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>(true).SetActiveController<InventoryMenuUIController>(true).SetActiveController<ItemTransferUIController>(true);
            itemTransferUIController.Initialize(Entity);
        }

        public override void OnEnable()
        {
            base.OnEnable();
            Patterns.Base.SetLayer(gameObject, 29);
        }
    }

    public class FarmSaveData
    {
        public int InstanceId;
        public DateTime GrowTime;
        public int SeedId;

        public bool IsGrowing => true;
    }
}
