/*
 * Makes the AI hold position at stalking range while facing its target. On entry it picks a
 * navmesh point about StalkingRadius from the target. It walks there while turning to face the
 * target, and it ends once it is horizontally within the agent's stopping distance. Activation
 * needs the target near the navmesh and the behaviour's Random property to pass LogicCondition.
 * Any hit or block event makes the state interruptable.
 */
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/StalkingBehaviourState")]
    public class StalkingBehaviourState : NotfallableSelection
    {
        [SerializeField]
        private Vector3 _stalkingDestination;

        public float StalkingDistance
        {
            get { return Entity.BehavourBalance.StalkingRadius; }
        }

        public bool IsEntered; 

        public bool IsDestinationReached
        {
            get { return Mathf.Pow(SqrMagnitude, 0.5f) < StopDistance; }
        }

        public float SqrMagnitude
        {
            // Height is ignored; IsDestinationReached takes the square root of this value.
            get { return Vector3.ProjectOnPlane((_stalkingDestination - Entity.transform.position), Vector3.up).sqrMagnitude; }
        }

        public float StopDistance
        {
            get { return Entity.Move.NavAgent.stoppingDistance; }
        }

        public override bool IsInteruptable => Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value || Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value
            || Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value
                    || Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value;

        public Vector3 CalculateDestination(Environment.SmartAI.SmartAI entity)
        {
            var way = Vector3.ProjectOnPlane((Entity.transform.position - Entity.Target.TargetObject.DamageReciever.transform.position), Vector3.up).normalized;
            // The int overload of Random.Range excludes its upper bound, so the offset ranges from
            // -30 to 29 degrees around the direction from the target to this entity.
            var randomRotation = Quaternion.Euler(0, Random.Range(-30, 30), 0);
            var point = Entity.Target.TargetObject.DamageReciever.transform.position + randomRotation * way * Entity.BehavourBalance.StalkingRadius;
            // The final point is sampled on the navmesh within half the radius of that ring point,
            // so the actual distance to the target varies.
            var rndRadius = Entity.BehavourBalance.StalkingRadius * 0.5f;

            return SmartAIMove.RandomNavMeshPoint(point, rndRadius, SamplePositionCondition.WholeScene);
        }

        public TargetFoundBehaviourParent Parent
        {
            get { return Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>(); }
        }

        public bool IsNear()
        {
            return (Entity.transform.position - _stalkingDestination).magnitude > StopDistance;
        }

        NavMeshHit _hit;
        /// <summary>
        /// Search radius is Parent.AttackDistanceBonus; if the target is farther than that from
        /// navmesh area 1, stalking cannot activate.
        /// </summary>
        [SerializeField] bool SamplerPosition { get { return NavMesh.SamplePosition(Entity.Target.TargetObject.DamageReciever.transform.position, out _hit, Parent.AttackDistanceBonus, 1); } }
        public bool LogicCondition
        {
            get
            {
                // The whole condition is negated, so stalking is chosen only when no branch holds.
                // With no events set, a Random above 50 rules stalking out: 30 stalks and 70 does
                // not. After OnTargetBlock with TauntChanceOnTargetBlock 40, a Random of 20 also
                // rules it out.
                return !((Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value == false && Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value == false
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value == false
                       && Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value == false && Entity.Behaviour.GetProperty<FloatProperty>("Random").Value > 50)
                       || (Entity.Behaviour.GetProperty<EventProperty>("OnTargetBlock").Value && Entity.Behaviour.GetProperty<FloatProperty>("Random").Value < Entity.Behaviour.GetProperty<FloatProperty>("TauntChanceOnTargetBlock").Value)
                       || (Entity.Behaviour.GetProperty<EventProperty>("OnTargetHit").Value && Entity.Behaviour.GetProperty<FloatProperty>("Random").Value < Entity.Behaviour.GetProperty<FloatProperty>("TauntChanceOnTargetHit").Value)
                       || (Entity.Behaviour.GetProperty<EventProperty>("OnDamageBlock").Value && Entity.Behaviour.GetProperty<FloatProperty>("Random").Value < Entity.Behaviour.GetProperty<FloatProperty>("BlockChanceOnDamageBlock").Value)
                       || (Entity.Behaviour.GetProperty<EventProperty>("OnDamageReceived").Value && Entity.Behaviour.GetProperty<FloatProperty>("Random").Value < Entity.Behaviour.GetProperty<FloatProperty>("BlockChanceOnDamageReceived").Value));
            }
        }
        public override bool IsActive => SamplerPosition && LogicCondition && base.IsActive;

        public override bool IsEnded
        {
            get { return IsDestinationReached; }
        }
        public override void Enter()
        {
            // The destination is picked once per entry and stays fixed until the state is entered
            // again.
            _stalkingDestination = CalculateDestination(Entity);
            Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed);
            Entity.Move.MoveTo(_stalkingDestination);
            Entity.Move.NavAgent.updateRotation = false;
        }

        public override void Execute()
        {
            // Rotation is applied manually because agent rotation is off; the AI turns at most
            // angularSpeed degrees per second toward the flattened direction to the target, so it
            // keeps facing the target while moving sideways.
            Entity.transform.rotation = Quaternion.RotateTowards(Entity.transform.rotation, Quaternion.
                LookRotation(Vector3.ProjectOnPlane(Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position, Vector3.up)), Entity.Move.NavAgent.angularSpeed * Time.deltaTime);

            // Speed drops to zero on arrival, and IsEnded becomes true from the same distance
            // check.
            if (IsDestinationReached)
                Entity.Move.LerpSpeed( 0);
            else
                Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed);
        }

        public override void Exit()
        {
            base.Exit();
            Entity.Move.LerpSpeed(0);
            Entity.Move.NavAgent.updateRotation = true;

        }
    }
}
