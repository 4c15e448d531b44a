/*
 * Back-off state that keeps the entity out of its target's MinimalDistance. It is active while a
 * target exists and is closer than that. Each Execute runs toward a point 1.1 times
 * MinimalDistance from the target on the entity's side. Enter disables the agent's automatic
 * rotation. Exit stops the agent and restores rotation.
 */
using Game.Environment.SmartAI;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/MinimalDistanceBehaviourState")]
    public class MinimalDistanceBehaviourState : SmartAiBehaviourModule
    {
        public TargetFoundBehaviourParent Parent => Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>();
        public bool IsRotated  
        {
            get
            { 
                Debug.DrawRay(Entity.transform.position, (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position));
                Debug.DrawRay(Entity.transform.position, Entity.transform.forward); 
                // True when the entity faces within 10 degrees of the target's damage receiver.
                // The rays are editor debug drawing only.
                return Vector3.Angle(Entity.transform.forward,(Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position)) < 10; 
            }
        }
        /// <summary>
        /// Example: target (0,0,0), entity (2,0,0), MinimalDistance 5. TargetDirection is (-1,0,0),
        /// so the destination is (5.5,0,0).
        /// </summary>
        public Vector3 Destination => Entity.Target.TargetObject.DamageReciever.transform.position - TargetDirection * Entity.BehavourBalance.MinimalDistance * 1.1f;
        public Vector3 TargetDirection => (Entity.Target.TargetObject.DamageReciever.transform.position - Entity.transform.position).normalized;

        /// <summary>
        /// Full 3D distance, unlike the horizontal checks in other states.
        /// </summary>
        public float Distance => (Entity.transform.position - Entity.Target.TargetObject.DamageReciever.transform.position).magnitude;


        public bool IsNear => Distance < Entity.BehavourBalance.MinimalDistance;
        /// <summary>
        /// Checks the target before IsNear reads it. IsEnded also checks, so the state ends
        /// once the target is gone.
        /// </summary>
        public override bool IsActive => Entity.Target.TargetObject && IsNear;
        public override bool IsEnded => !Entity.Target.TargetObject || !IsNear;


        public override void Enter()
        {
            Entity.Move.NavAgent.updateRotation = false;
        }


        public override void Execute()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
            Entity.Move.MoveTo(Destination);
        }


        public override void Exit()
        {
            // Speed and velocity are zeroed on the agent directly, so it stops without waiting for
            // the eased speed to reach 0.
            Entity.Move.NavAgent.speed = 0;
            Entity.Move.NavAgent.velocity = Vector3.zero;
            Entity.Move.LerpSpeed(0);
            Entity.Move.NavAgent.updateRotation = true;
        }


        public const string AnimatorAttackId = "AttackId";
        public const string AnimatorAttackTrigger = "AttackTrigger";
        public const int AnimatorAttackLayer = 1;

    }
}
