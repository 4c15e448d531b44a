/*
 * Death state that is active whenever the damage receiver is inactive. Enter and Exit both go
 * through SetActive, with true on enter and false on exit.
 */
using Game.Environment.SmartAI;
using Game.Interaction.GameInteractables;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/DieBehaviourState")]
    public class DieBehaviourState : SmartAiBehaviourModule
    {
        public override bool IsActive => !Entity.DamageReciever.IsActive;
        public override bool IsEnded => !IsActive;

        public override void Enter()
        {
            base.Enter();
            SetActive(true);
        }


        public override void Exit()
        {
            base.Exit();
            SetActive(false);
        }


        /// <summary>
        /// Speed is zeroed on both enter and exit. The drop interactable is switched to match the
        /// state. The collider moves to layer 29 while dead and back to layer 0 afterwards,
        /// replacing whatever layer it had.
        /// </summary>
        public void SetActive(bool state)
        {
            Entity.Move.SetSpeed(0);

            if (Entity.Drop != null)
            {
                DropInteractable instance = Entity.Drop.FirstOrCreate<DropInteractable>();
                instance.IsActive = state;
            }

            Entity.DamageReciever.RigidCollider.gameObject.layer = state ? 29 : 0;
            Entity.Attack.Animator.SetBool("IsDead", state);
        }
    }
}
