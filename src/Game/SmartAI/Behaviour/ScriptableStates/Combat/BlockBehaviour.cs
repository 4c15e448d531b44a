/*
 * Makes the AI hold a block. It activates when health is below a threshold and no combat events
 * are set, or right after it blocked or took damage; it also requires a stamina module. While the
 * state runs, the damage receiver's Block is on, and each blocked hit extends a stun window by
 * that attack's AttackLock. The state ends once the stun has passed and TimerCondition, started on
 * entry, reports active.
 */
using Game.DataBase;
using Game.DataBase.Classes;
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/BlockBehaviour")]
    public class BlockBehaviour : SmartAiBehaviourModule
    {
        public const string AnimatorIsBlockProperty = "IsBlock";
        public SerializableCondition TimerCondition;


        /// <summary>
        /// Time.time until which the block is held after a blocked hit; float.MinValue means no
        /// stun at the start.
        /// </summary>
        private float _stunTimer = float.MinValue;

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

        /// <summary>
        /// A newly blocked or received hit makes this state interruptable, so the selector can
        /// choose again.
        /// </summary>
        public override bool IsInteruptable => Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value || Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value;

        protected Game.Character.StaminaModule Stamina => Entity.FirstOrDefault<Game.Character.StaminaModule>();
        
        /// <summary>
        /// Stamina is tested as a Unity object, so a missing StaminaModule keeps the block
        /// inactive.
        /// </summary>
        public override bool IsActive => LogicCondition && base.IsActive && Stamina;
        public bool LogicCondition
        {
            get
            {
                // True in the calm case (no hit or block events and Health.Percents below
                // HealthTreshold), or whenever this entity has just blocked or taken damage.
                return (Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value == false && Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value == false
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value == false
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value == false && Entity.DamageReciever.Health.Percents < Entity.Behaviour.GetProperty<FloatProperty>("HealthTreshold").Value)
                       || Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value
                       || Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value;
            }
        }


        public override bool IsEnded
        {
            get { return IsStuned == false && TimerCondition.IsActive; }
        }

        public bool IsStuned
        {
            get { return Time.time < _stunTimer; }
        }

        private void ListenOnBlock(AttackData data)
        {
            // Overwrites the end time rather than adding to it: a block at time 10 with AttackLock
            // 1.5 holds until 11.5, even if an earlier lock ran later.
            _stunTimer = Time.time + data.AttackLock;
        }

        public override void Enter()
        {
            TimerCondition.Execute();
            Debug.Log("Behaviour Block Enter");
            // This subscription pairs with the removal in Exit.
            Entity.DamageReciever.Block.OnBlock += ListenOnBlock;
            Entity.DamageReciever.Block.IsActive = true;
            Entity.Move.NavAgent.updateRotation = false;
            Entity.Attack.Animator.SetBool(AnimatorIsBlockProperty, true);
            Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed);
        }

        public override void Exit()
        {
            Debug.Log("Behaviour Block Exit");
            Entity.Move.NavAgent.updateRotation = true;
            Entity.DamageReciever.Block.OnBlock -= ListenOnBlock;
            Entity.DamageReciever.Block.IsActive = false;
            Entity.Attack.Animator.SetBool(AnimatorIsBlockProperty, false);
        }
    }
}
