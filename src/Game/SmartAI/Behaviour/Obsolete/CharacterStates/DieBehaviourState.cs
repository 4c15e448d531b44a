/*
 * Death state for characters: it becomes active once health percent is exactly zero and never
 * ends, so once current it holds the slot against every state registered before it. Enter enables
 * the drop, moves the collider to layer 29 and sets the IsDead animator flag, and Exit clears that
 * flag.
 */
using System;
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class DieBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Constructors

        public DieBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public override bool IsActive
        {
            get { return Entity.DamageReciever.Health.Percents == 0; }
        }

        public override bool IsEnded
        {
            get { return false; }
        }

        #endregion

        #region Methods

        public override void Enter()
        {
            // Creatures without a Drop skip the loot step.
            if (Entity.Drop != null)
            {
                Entity.Drop.FirstOrCreate<Game.Interaction.GameInteractables.DropInteractable>().IsActive = true;
            }

            Entity.DamageReciever.RigidCollider.gameObject.layer = 29;
            Entity.Attack.Animator.SetBool("IsDead", true);

        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
            Entity.Attack.Animator.SetBool("IsDead", false);
        }

        /// <summary>
        /// Toggles the death presentation outside the state machine: true stops the nav agent, uses
        /// layer 29 and sets IsDead, while false restores layer 0 and clears both.
        /// </summary>
        public void SetActive(bool state)
        {
            Entity.Move.NavAgent.isStopped = state;
            Entity.DamageReciever.RigidCollider.gameObject.layer = state ? 29 : 0;
            Entity.Attack.Animator.SetBool("IsDead", state);
        }

        #endregion
    }
}
