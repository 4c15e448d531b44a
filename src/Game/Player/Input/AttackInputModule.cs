/*
 * Handles attack and block input each frame. Auto-attack stays on only while the crosshair finds a
 * damageable target, and attacks fire along the crosshair ray, or along the first-person camera
 * ray when there is no crosshair. It also writes block and attack state into InputData and updates
 * the on-screen buttons to match.
 */
using Game.Character;
using Game.Character.PlayerAttack;
using Game.UI;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using UnityEngine;

using System;
using Game.Character.PlayerStats;
using Game.CombatSystem;
using Game.DataBase;
using Game.Environment.SmartAI;
using Game.Inventory;
using Game.UI.Player;
using Patterns.Portable.Singletons;
using Game.Interaction;

namespace Game.Player.Input
{
    [Serializable]
    public class AttackInputModule : InputModule
    {
        public const string ATTACK_BUTTON = "Attack";
        public const string BLOCK_BUTTON = "Block";


        public AttackInputModule(PersonInput entity) : base(entity)
        {
        }

        public override void Execute()
        {
            // Releasing Q can only switch auto-attack on here; switching it off happens below when
            // the crosshair loses its target.
            if(!Character.InputData.AutoAttack)
                Character.InputData.AutoAttack = UnityEngine.Input.GetKeyUp(KeyCode.Q);

            if (!UpdateCrosshair())
            {
                Character.InputData.AutoAttack = false;
            }
            
            if (!Entity._controller)
                return;

            // Set every frame before any attack so the attack controller aims along the current
            // ray.
            Entity._attackController.CurrentCrossHairRay =
                    CrossHairUIController.HasInstance
                        ? CrossHairUIController.Instance.attackRay
                        : Entity._controller._firstPersonCamera.GetRay();

            // A press attacks once; with auto-attack on, Attack is called every frame without any
            // input.
            if (CnInputManager.GetButtonDown(ATTACK_BUTTON))
            {
                CallAttack();
            }
            else if (InputData.AutoAttack)
            {
                CallAttack();
            }

            InputData.IsBlock = CnInputManager.GetButton(BLOCK_BUTTON);
            InputData.IsAttack = CnInputManager.GetButton(ATTACK_BUTTON);

            if (GameUIManager.Instance != null)
            {
                var overlayView = GameUIManager.Instance.GetController<GameCanvasUIController>().UserControlls;
               
                if (overlayView != null)
                {
                    // The block button appears only while the melee attack is active. Jump and use
                    // are hidden while blocking, and use also needs a closest interaction.
                    overlayView.BlockButton.SetActive(Entity._attackController.AttacksManager._melee.IsActive);
                    overlayView.AttackButton.Tint(!Entity._attackController.AttacksManager.IsActive);

                    overlayView.JumpButton.SetActive(!InputData.IsBlock);
                    overlayView.UseButton.SetActive(!InputData.IsBlock &&
                                                    SingletonMono<InteractionTrigger>.Instance.Closest);
                }
            }
        }
        
        private void CallAttack()
        {
            var ray = CrossHairUIController.HasInstance
                ? CrossHairUIController.Instance.attackRay
                : PlayerObject.Instance.Input._controller._firstPersonCamera.GetRay();

            CallAttack(ray);
        }

        private void CallAttack(Ray ray)
        {
            Entity._attackController.Attack(ray);
        }

        /// <summary>
        /// Returns true when a weapon is equipped and an active DamageReciever is hit along the
        /// crosshair ray, ignoring triggers; without a crosshair, a weapon or a main camera it
        /// returns false. A hit on an untamed SmartAI targets its collider's centre. A hit on a
        /// tamed one leaves the crosshair as it is, and any other receiver clears it. Every hit
        /// returns true.
        /// </summary>
        public bool UpdateCrosshair()
        {
            if (!CrossHairUIController.Instance)
                return false;

            if (Entity._attackController.EquipedWeapon == null)
                return false;

            var reciever = Camera.main ? Entity._attackController.GetHittedAll<DamageReciever>(Entity._attackController.AttackBalance, CrossHairUIController.Instance.attackRay, out var hitPoint, 0.2f, x => x.IsActive, QueryTriggerInteraction.Ignore) : null;
            if (reciever)
            {
                if (reciever.Entity is Environment.SmartAI.SmartAI smartRef)
                {
                    if (!(smartRef.Tame && smartRef.Tame.IsTamed))
                    {
                        CrossHairUIController.Instance.UpdateTarget(smartRef.DamageReciever.RigidCollider.bounds.center);
                    }
                }
                else
                {
                    CrossHairUIController.Instance.Clear(); 
                }
                return true;
            }

            CrossHairUIController.Instance.Clear();
            return false;
        }
    }
}
