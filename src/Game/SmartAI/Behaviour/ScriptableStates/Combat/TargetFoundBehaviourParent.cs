/*
 * A parent combat state that stays active while the AI has a target. It records that target on
 * entry and ends when the current target changes. Other combat states read its helpers.
 * AttackDistanceBonus adds reach from the nav agent sizes, and IsPowerGreater compares food-chain
 * rank and possible damage.
 */
using System.Linq;
using Game.Environment;
using Game.SmartAI.Behaviour.AnimalStates;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/TargetFoundBehaviourParent")]
    public class TargetFoundBehaviourParent : NotfallableSelection
    {
        [Header("Data")]
        public DestroyableObject CurrentTarget;

        public float AttackDistanceBonus
        {
            get
            {
                var npc = Entity.Target.TargetObject as Environment.SmartAI.SmartAI;
                // Both agents' radii are added so that reach is measured between their surfaces.
                // Example: stopping distance 0.5, own radius 0.4 and a SmartAI target radius of
                // 0.6 give 1.5; a target that is not a SmartAI adds 0.
                return Entity.Move.NavAgent.stoppingDistance + Entity.Move.NavAgent.radius + (npc ? npc.Move.NavAgent.radius : 0f);
            }
        }

        public bool IsPowerGreater
        {
            // True only when this AI ranks higher in FoodChain and at least one of its attacks
            // would score damage above zero against the target's armour.
            get { return Entity.Target.TargetObject && Entity.Balance.FoodChain > Entity.Target.TargetObject.Balance.FoodChain && Entity.Attack != null && (Entity.Attack.AttackBalances.Any(x => Entity.Target.TargetObject.DamageReciever.Armour.CalculateDamage(x).DamageScores > 0)); }
        }

        public override bool IsActive
        {
            get { return Entity.Target.TargetObject != null && base.IsActive; }
        }

        public override bool IsEnded
        {
            get { return CurrentTarget != Entity.Target.TargetObject || base.IsEnded; }
        }

        public override void Enter()
        {
            base.Enter();
            CurrentTarget = Entity.Target.TargetObject;
            Entity.Attack.Animator.SetFloat("MoveRandom", 1);
        }

        public override void Exit()
        {
            base.Exit();
            CurrentTarget = null;
            Entity.Attack.Animator.SetFloat("MoveRandom", 0);
        }
    }
}
