/*
 * Wandering state that picks a random NavMesh point around a centre chosen by group role and moves
 * there. Speed is blended between walk and run by the remaining distance. Enter computes the
 * destination and sets IsEntered, Execute re-issues MoveTo with updated speed each tick, and Exit
 * clears both. Every entity also needs base.IsActive. A tamed one stays active only while an
 * entered patrol has not arrived.
 */
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using Patterns.RangedFloat;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/PatrolBehaviourState")]
    public class PatrolBehaviourState : NotfallableSelection
    {
        
        
        NavMeshHit hit;
        public bool IsEntered = false;
        public Vector3 PatrolDestination;
        /// <summary>
        /// Distance range handed to Percents in Execute to blend walk and run speed.
        /// </summary>
        public RangedFloat WalkRunDistance = new RangedFloat(10f, 20f);
        public float _sqrMagnitude;

        /// <summary>
        /// Horizontal squared distance to the destination, also cached in _sqrMagnitude.
        /// </summary>
        public float SqrMagnitude
        {
            get
            {
                _sqrMagnitude = Vector3.ProjectOnPlane(PatrolDestination - Entity.transform.position, Vector3.up)
                    .sqrMagnitude;
                
                return _sqrMagnitude;
            }
        }


        /// <summary>
        /// Compares the squared distance with the square root of the stopping distance. Example:
        /// stoppingDistance 4 gives threshold 2, so arrival is below about 1.41 units.
        /// </summary>
        public bool IsDestinationReached => SqrMagnitude < Mathf.Pow(StopDistance, 0.5f);

        public override bool IsActive => (!Entity.Tame || !Entity.Tame.IsTamed || IsEntered && !IsDestinationReached) && base.IsActive;
        public override bool IsEnded => IsDestinationReached;


        public float StopDistance => Entity.Move.NavAgent.stoppingDistance;


        public override void Enter()
        {
            PatrolDestination = CalculateDestination(Entity);
            // Vector3.zero marks no destination, so a result of exactly the origin leaves
            // IsEntered false.
            IsEntered = PatrolDestination != Vector3.zero;
            Entity.Move.MoveTo(PatrolDestination);
        }


        /// <summary>
        /// The role is read from Entity.GroupPart, while radius and centre come from the entity
        /// parameter. Leader and member both use GroupPatrolRadius, around the group and the leader
        /// respectively. Single uses PatrolRadius around itself. Undefined logs a warning and keeps
        /// a zero centre and zero distance.
        /// </summary>
        public Vector3 CalculateDestination(Game.Environment.SmartAI.SmartAI entity)
        {
            Vector3 center = Vector3.zero;
            float distance = 0f;
            SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;

            if (Entity.GroupPart != null)
            {
                state = Entity.GroupPart.GroupState;
            }

            switch (state)
            {
                case SmartAIGroupPart.SmartAiState.GroupLeader:
                    distance = entity.BehavourBalance.GroupPatrolRadius;
                    center = entity.GroupPart.Group.transform.position;
                    break;
                case SmartAIGroupPart.SmartAiState.GroupPart:
                    distance = entity.BehavourBalance.GroupPatrolRadius;
                    center = entity.GroupPart.Group.Leader.position;
                    break;
                case SmartAIGroupPart.SmartAiState.Single:
                    distance = entity.BehavourBalance.PatrolRadius;
                    center = entity.transform.position;
                    break;
                case SmartAIGroupPart.SmartAiState.Undefined:
                default:
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }

            return SmartAIMove.RandomNavMeshPoint(center, distance);
        }


        public override void Execute()
        {
            float velocity = WalkRunDistance.Percents(Mathf.Sqrt(SqrMagnitude));

            // Example: WalkSpeed 2, RunSpeed 6 and a fraction of 0.5 give 2 + 4 × 0.5 = 4.
            Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed +
                                  (Entity.BehavourBalance.RunSpeed - Entity.BehavourBalance.WalkSpeed) * velocity);

            Entity.Move.MoveTo(PatrolDestination);
        }


        public override void Exit()
        {
            PatrolDestination = Vector3.zero;
            IsEntered = false;
        }


    }
}
