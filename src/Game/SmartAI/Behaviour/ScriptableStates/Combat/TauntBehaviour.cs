/*
 * Plays a taunt animation in place. It activates when health is above HealthTreshold and no hit or
 * block events are set, or right after the target blocked or was hit. Entry fires the trigger and
 * stops movement, and the state ends once the attack layer returns to Default and the trigger is
 * consumed. Damage that is blocked or received makes the state interruptable.
 */
using Game.DataBase;
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/TauntBehaviour")]
    public class TauntBehaviour : NotfallableSelection
    {
        public const string AnimatorIsTauntTrigger = "IsTaunt";
        /// <summary>
        /// Same layer index as AttackBehaviourState, so taunts and attacks play on one animator
        /// layer.
        /// </summary>
        public const int AnimatorAttackLayer = 1;

        public TargetFoundBehaviourParent Parent => Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>();
        public bool IsRotated
        {
            get
            {
                Debug.DrawRay(Entity.transform.position, (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position));
                Debug.DrawRay(Entity.transform.position, (Entity.transform.forward));
                return Vector3.Angle(Entity.transform.forward, Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position) < 10;
            }
        }

        public bool LogicCondition
        {
            get
            {
                return (Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value == false && Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value == false 
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value == false 
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value == false && Entity.DamageReciever.Health.Percents > Entity.Behaviour.GetProperty<FloatProperty>("HealthTreshold").Value)
                       || Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value
                       || Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value;
            }
        }

        public override bool IsInteruptable => Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value 
            || Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value;

        public override bool IsActive => LogicCondition && base.IsActive;

        public bool IsTauntInProgress
        {
            get
            {
                AnimatorStateInfo animatorStateInfo = Entity.Attack.Animator.GetCurrentAnimatorStateInfo(AnimatorAttackLayer);
                bool stateInProgress = animatorStateInfo.IsName("Default") == false;
                bool IsInTransition = Entity.Attack.Animator.IsInTransition(AnimatorAttackLayer);
                bool IsAnimationTriger = Entity.Attack.Animator.GetBool(AnimatorIsTauntTrigger);

                // The trigger check covers the frame after SetTrigger, before the animator leaves
                // Default, so IsEnded is not true right after Enter.
                return stateInProgress || IsInTransition || IsAnimationTriger;
            }
        }

        public override bool IsEnded
        {
            get { return IsTauntInProgress == false; }
        }

        public override void Enter()
        {
            Entity.Move.NavAgent.updateRotation = false;
            Entity.Attack.Animator.SetTrigger(AnimatorIsTauntTrigger);
            Entity.Move.LerpSpeed(0);
        }

        public override void Exit()
        {
            Entity.Move.NavAgent.updateRotation = true;
            // Clears an unconsumed trigger so the taunt cannot play after the state is left.
            Entity.Attack.Animator.ResetTrigger(AnimatorIsTauntTrigger);
        }
    }
}
