/*
 * A "Gather Loot" interaction on a DropModule, offered only when marked pick-up-able and the
 * module is initialized; using it hides itself and passes the loot to AddOrDrop.
 */
using UnityEngine;

namespace Game.Interaction.GameInteractables
{
    public class DropInteractable : InteractableObject<DropModule>
    {
        [SpaceAttribute(5)]
        [SerializeField]
        bool _isPickupAble;
        [SerializeField]
        public float _interactTime = 1;

        public override bool IsActive
        {
            get => _isPickupAble && Entity != null && Entity.IsInitialized;
            set
            {
                _isPickupAble= value;
                // Enabling initializes the module first, since the getter also requires
                // IsInitialized.
                if (value && !Entity.IsInitialized)
                {
                    Entity.Initialize();
                }
                base.IsActive = value;
            }
        }

        public override float InteractTime => _interactTime;

        public override string MenuName => "Gather Loot";

        public override void Use()
        {
            Remove();
            IsActive = false;
            Entity.AddOrDrop();
        }
    }
}
