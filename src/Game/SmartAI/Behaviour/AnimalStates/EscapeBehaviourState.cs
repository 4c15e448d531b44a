/*
 * Flee state that is active while the parent TargetFoundBehaviourParent reports the entity's power
 * is not greater. Enter records the target, eases to run speed and picks a NavMesh destination.
 * Single, leader and undefined entities flee straight away from the target's damage receiver,
 * while group members go to a random point near their leader. The state ends when the target
 * changes or the destination is reached.
 */
using System;
using Game.Environment;
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/EscapeBehaviourState")]
    public class EscapeBehaviourState : SmartAiBehaviourModule
    {
        public Vector3 EscapeDestination;
        public DestroyableObject CurrentTarget;
        [SerializeField] private bool _isActive;
        private float _sqrMagnitude;
        /// <summary>
        /// Scaling by (1,0,1) drops the vertical component, so only horizontal distance counts.
        /// </summary>
        public float SqrMagnitude
            => _sqrMagnitude = Vector3.Scale(Entity.transform.position - EscapeDestination, Vector3.one - Vector3.up).sqrMagnitude;

        /// <summary>
        /// Compared against a squared distance, so the stop radius is 1 unit.
        /// </summary>
        public float SqrStopingDistance => 1f;

        public TargetFoundBehaviourParent Parent => Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>();


        public override bool IsActive => _isActive = !Parent.IsPowerGreater;
        public bool IsDestinationReached => SqrMagnitude < SqrStopingDistance;
        /// <summary>
        /// Ends once the target differs from the one recorded in Enter, including when it becomes
        /// null.
        /// </summary>
        public override bool IsEnded => CurrentTarget != Entity.Target.TargetObject || IsDestinationReached;

        public override void Enter()
        {
            CurrentTarget = Entity.Target.TargetObject;
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
            SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;

            if (Entity.GroupPart != null)
            {
                state = Entity.GroupPart.GroupState;
            }

            switch (state)
            {
                case SmartAIGroupPart.SmartAiState.Single:
                case SmartAIGroupPart.SmartAiState.GroupLeader:
                    // Example: entity at (0,0,0), attacker at (3,0,4), ReactionRadius 10. The away
                    // direction is (-0.6,0,-0.8), the aim point is (-6,0,-8), and a random NavMesh
                    // point is taken within 10 of it.
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint(
                            Entity.transform.position +
                            (Entity.transform.position - Entity.Target.TargetObject.DamageReciever.transform.position)
                            .normalized *
                            Entity.BehavourBalance.ReactionRadius, Entity.BehavourBalance.ReactionRadius);
                    break;
                
                // Undefined flees away from the attacker the same way a single entity does.
                case SmartAIGroupPart.SmartAiState.Undefined:
                    goto case SmartAIGroupPart.SmartAiState.Single;
                case SmartAIGroupPart.SmartAiState.GroupPart:
                    // A group member does not flee from the attacker. It regroups at a random
                    // point within PatrolRadius of the leader.
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint(
                        Entity.GroupPart.Group.Leader.transform.position, Entity.BehavourBalance.PatrolRadius);
                    break;
                default:
                    // Only reached for values outside the enum.
                    throw new ArgumentOutOfRangeException();
            }

            Entity.Move.MoveTo(EscapeDestination);
        }


        public override void Execute()
        {
        }


        public override void Exit()
        {
            CurrentTarget = null;
            // With an infinite destination, IsDestinationReached stays false until Enter sets a
            // new one.
            EscapeDestination = Vector3.positiveInfinity;
        }


    }
}
