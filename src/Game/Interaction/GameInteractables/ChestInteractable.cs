/*
 * A "Chest" interaction that is always offered and, when used, asks its ChestModule to open itself
 * as the active chest.
 */
using UnityEngine;
using Systems.SceneLoader;
using Game.Environment;
using Game.Player;
using Game.BuildSystem;
using Patterns.Portable.Singletons;

namespace Game.Interaction.GameInteractables
{
    [RequireComponent(typeof(Patterns.SaveSystems.ConstantInstanceID))]
    public class ChestInteractable : InteractableObject<ChestModule>
    {
        string _menuName = "Chest";
        public override string MenuName => _menuName;
        /// <summary>
        /// Assigning IsActive toggles the component's enabled flag, while the getter returns true
        /// regardless.
        /// </summary>
        public override bool IsActive { get => true; set => enabled = value; }
        public override float InteractTime => .25f;
        public override void Use()
        {
            if (Entity == null)
            {
                Debug.LogError("[ChestInteractable]:: Use ::Entity Null!");
                return;
            }
            Entity.SetActiveChest(Entity);
        }
    }
}
