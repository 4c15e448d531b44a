/*
 * Top-level attack state machine for one HumanoidAttack. It builds one state per weapon kind, plus
 * block and hit-reaction states. Enter, called for each attack request, starts the first active
 * state once nothing is running. Execute, driven each LateUpdate, runs the current state and falls
 * back to blocking when idle. Received damage forces the hit-reaction state, and the combo
 * animator listener adds or removes the combo handler on OnAttack.
 */
using Game.Character.PersonEquip;
using Game.CombatSystem;
using Game.DataBase.Classes;
using Patterns.Portable.SimpleStateMachine;
using Patterns.Portable.Singletons;
using System;
using System.Linq;
using UnityEngine;

namespace Game.Character.PlayerAttack
{
    [Serializable]
    public class AttacksManager : SimpleManagerState<HumanoidAttack>
    {
        /// <summary>
        /// These fields are serialized so that the configured instance can pass its bow, shoot,
        /// crossbow and fishing settings into the live states built in the constructor.
        /// </summary>
        [SerializeField] public AttackMeleeState _melee;
        [SerializeField] public AttackBowState _bow;  
        [SerializeField] public AttackShootState _shoot;
        [SerializeField] public AttackCrossbowState _crossbow;
        [SerializeField] public AttackFishingState _attackFishing;
        [SerializeField] public AttackTorchState _attackTorch;
        [SerializeField] public AttackBucketState _attackBucket;
        [SerializeField] private BlockState _block;
        [SerializeField] private readonly HitReactionState _hitReaction;
        /// <summary>
        /// Raised from 0 to 1 by ProcessCombo and pushed to the animator's Combo integer. It is
        /// never reset in this class.
        /// </summary>
        public int Combo;

        #region Events
        public event Action OnAttack;

        /// <summary>
        /// copy is the serialized instance being replaced. Only the bow, shoot, crossbow and
        /// fishing states take settings from it; the others are built fresh from the entity.
        /// </summary>
        public AttacksManager(HumanoidAttack entity, AttacksManager copy) : base(entity)
        {
            _melee = new AttackMeleeState(entity);
            _bow = new AttackBowState(entity, copy._bow);
            _shoot = new AttackShootState(entity, copy._shoot);
            _crossbow = new AttackCrossbowState(entity, copy._crossbow);
            _attackFishing = new AttackFishingState(entity, copy._attackFishing);
            _attackTorch = new AttackTorchState(entity);
            _attackBucket = new AttackBucketState(entity);
            _block = new BlockState(entity);
            _hitReaction = new HitReactionState(entity);
            StateMachine.Initialize(_melee, _bow, _crossbow, _shoot, _attackFishing, _attackTorch, _attackBucket, _block, _hitReaction);

            // Both subscriptions are undone only in the finalizer, so they last until the garbage
            // collector collects this instance.
            Entity.ComboAnimatorListener.OnAttackComboChange += ProcessComboChange;
            Entity.Entity.DamageReciever.OnDamageRecived += ProcessRecieveDamage;
        }

        ~AttacksManager()
        {
            // The serialized copy the attack component is built from has no entity.
            if (Entity == null) return;
            // Checks the backing field rather than the ComboAnimatorListener property, because the
            // property would add a new listener component.
            if (Entity._comboAnimatorListener)
            {
                Entity.ComboAnimatorListener.OnAttackComboChange -= ProcessComboChange;
            }
            Entity.Entity.DamageReciever.OnDamageRecived -= ProcessRecieveDamage;
        }

        /// <summary>
        /// HitReactionTime is an absolute time. Example: damage at t=10 with AttackLock 0.5 keeps
        /// the reaction active until t=10.5. The switch happens whatever state is running.
        /// </summary>
        private void ProcessRecieveDamage(AttackData attackData, Transform transform)
        {
            _hitReaction.HitReactionTime = Time.time + attackData.AttackLock;
            StateMachine.ChangeState(_hitReaction);
        }

        /// <summary>
        /// While the listener reports true, each Enter calls ProcessCombo through OnAttack. C#
        /// events keep duplicates, so each true needs a matching false to remove the handler fully.
        /// </summary>
        private void ProcessComboChange(bool state)
        {
            if (state)
            {
                OnAttack += ProcessCombo;
            }
            else
            {
                OnAttack -= ProcessCombo;
            }
        }
        #endregion

        /// <summary>
        /// A new attack needs an equipped weapon, an active GameObject and an animator, and must
        /// find no attack already playing on layer 1.
        /// </summary>
        public bool CanAttackBegin
        {
            get
            {
                if (Entity.EquipedWeapon == null)
                    return false;
                if (!Entity.gameObject.activeInHierarchy)
                    return false;
                if (!Entity.Animator)
                    return false;
                if (IsAttackInProgress)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Checks layer 1, the attack layer. An attack counts as in progress if that layer is
        /// outside its Default state, is mid-transition, or has AttackTrigger still set.
        /// </summary>
        public bool IsAttackInProgress => !Entity.Animator.GetCurrentAnimatorStateInfo(1).IsName("Default") ||
                                          Entity.Animator.IsInTransition(1) ||
                                          Entity.Animator.GetBool("AttackTrigger");
        
        public override void Enter()
        {
            // OnAttack fires before the start checks. This lets a combo step register during a
            // playing attack, when CanAttackBegin is false.
            OnAttack?.Invoke();
            if (IsActive == false || !CanAttackBegin)
                return;
 
            // A running state is never interrupted here. If no state is active, FirstOrDefault
            // yields null and the machine is set to no state.
            if (StateMachine.CurrentState == null || StateMachine.CurrentState.IsEnded)
            {                
                StateMachine.ChangeState(StateMachine.StatesList.FirstOrDefault(x => x.IsActive));
            }
        }

        public override void Execute()
        {
            if (StateMachine == null) return;
            base.Execute();
            // Blocking starts only when no other state is running.
            if (StateMachine.CurrentState == null && _block.IsActive)
            {
                StateMachine.ChangeState(_block);
                
            }
        }

        public void ProcessCombo()
        {
            // The combo advances only with a stamina module present, enough stamina for the
            // weapon's balance, and Combo still at 0.
            if (Entity.StaminaModule &&
                Entity.StaminaModule.CanDrow(Entity.AttackBalance) &&
                Combo == 0)
            {
                Combo++;
                Entity.Animator.SetInteger("Combo", Combo);
            }
        }

        /// <summary>
        /// Called on weapon change. A state that has ended is cleared so the next Enter picks one
        /// for the new weapon; a state still running is left alone.
        /// </summary>
        public override void SelectStates(SimpleStateMachine<HumanoidAttack, SimpleState<HumanoidAttack>> stateMachine)
        {
            if (stateMachine == null)
                return;
            if (stateMachine.CurrentState != null && !stateMachine.CurrentState.IsEnded)
                return;
            if (stateMachine.CurrentState != null)
            {
                stateMachine.ChangeState(null);   
            }   
        }
    }
}
