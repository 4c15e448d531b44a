/*
 * Runs the AI toward its target until it is close enough to stalk. It activates only when the nav
 * agent is enabled, the target is within StalkingRadius of the navmesh, and the AI is farther than
 * StopDistance from Destination. It ends once the AI is within that distance.
 */
using Game.Environment.SmartAI;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/PursueBehaviourState")]
    public class PursueBehaviourState : NotfallableSelection
    {
        public TargetFoundBehaviourParent Parent
        {
            get { return Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>(); }
        }

        public float StopDistance
        {
            // The extra 0.1 is subtracted again in SamplerPosition, whose search radius is
            // therefore exactly StalkingRadius.
            get { return Entity.BehavourBalance.StalkingRadius + 0.1f; }
        }
        
        public Vector3 Destination
        {
            // Point StopDistance/2 from the target toward this entity. Example: StalkingRadius 3
            // gives StopDistance 3.1, so pursuit stops once the AI is within 1.55 + 3.1 = 4.65 of
            // the target along that line.
            get { return Entity.Target.TargetObject.DamageReciever.transform.position - (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position).normalized * StopDistance / 2f; }
        }
        bool ShouldPurcue { get { return (Entity.transform.position - Destination).magnitude > StopDistance; } }

        NavMeshHit _hit;
        /// <summary>
        /// Area mask 1 limits sampling to the first navmesh area.
        /// </summary>
        [SerializeField] bool SamplerPosition { get { return NavMesh.SamplePosition(Entity.Target.TargetObject.DamageReciever.transform.position, out _hit, StopDistance - 0.1f, 1); } }
        public override bool IsActive
        {
            get { return Entity.Move.NavAgent.enabled && SamplerPosition && ShouldPurcue; }
        }

        public override bool IsEnded
        {
            get { return !ShouldPurcue; }
        }

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
        }

        public override void Execute()
        {
            Entity.Move.MoveTo(Destination);
        }

        public override void Exit()
        {
        }
    }
}
