/*
 * A "Replace" interaction offered once every IReplacable component on the module's object is
 * empty; using it drops the entity's balance loot and destroys the entity. ReplaceModule gathers
 * those components on Initialize.
 */
using Game.Interaction.GameInteractables;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Modules.Pickupable
{
    public class ReplaceInteractable : Interaction.InteractableObject<ReplaceModule>
    {
        public override bool IsActive
        {
            get => Entity != null && (Entity.CanReplace && base.IsActive);
            set => base.IsActive = value;
        }
        public override string MenuName => "Replace";

        public override void Use()
        {
            Entity.Entity.FirstOrCreate<DropModule>().Initialize(Entity.Entity.Balance);
            Entity.Entity.FirstOrCreate<DropModule>().AddOrDrop();
            Entity.Entity.GameDestroy();
        }
    }

    [DisallowMultipleComponent]
    public class ReplaceModule : Environment.LogicComponentManager<ReplaceInteractable, Environment.DestroyableObject>
    {
        public List<IReplacable> replacables = new List<IReplacable>();
        /// <summary>
        /// An empty list gives false, so at least one IReplacable is required; with two, one
        /// non-empty blocks replacing.
        /// </summary>
        public bool CanReplace => replacables.Count > 0 && replacables.All(x=>x!=null && x.IsEmpty);
        public override void Initialize(MonoBehaviour data)
        {
            base.Initialize(data);
            // Cleared first so repeated Initialize calls don't list components twice.
            replacables.Clear();
            replacables.AddRange(GetComponents<IReplacable>());
            FirstOrCreate<ReplaceInteractable>();
        }
    }
}
