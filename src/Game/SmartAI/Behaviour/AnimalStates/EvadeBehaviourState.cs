/*
 * Regroup state that pulls a straying entity back toward its group. A leader runs to the group's
 * transform when farther than GroupPatrolRadius. A member runs near its leader when farther than
 * PatrolRadius. All distances are horizontal. Ending uses half those radii, so the state does not
 * flicker at the boundary. Execute picks a new spot for a member when the leader drifts away from
 * the current one.
 */
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/EvadeBehaviourState")]
    public class EvadeBehaviourState : SmartAiBehaviourModule
    {
        [SerializeField] private Vector3 _destination;
        /// <summary>
        /// Horizontal distance from the entity to the group's own transform.
        /// </summary>
        public float DistanceToGroup
            => Vector3.Scale(Entity.transform.position - Entity.GroupPart.Group.transform.position,
                    Vector3.one - Vector3.up).magnitude;


        /// <summary>
        /// Returns 0 without a group or leader. With positive radii, this makes a member neither
        /// start nor stay active.
        /// </summary>
        public float DistanceToLeader
        {
            get
            {
                if (Entity.GroupPart.Group == null || Entity.GroupPart.Group.Leader == null)
                {
                    return 0;
                }

                return Vector3.Scale(Entity.transform.position - Entity.GroupPart.Group.Leader.transform.position,
                        Vector3.one - Vector3.up).magnitude;
            }
        }


        /// <summary>
        /// Entities without GroupPart count as Single. Single and Undefined never activate.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;

                if (Entity.GroupPart != null)
                {
                    state = Entity.GroupPart.GroupState;
                }

                switch (state)
                {
                    case SmartAIGroupPart.SmartAiState.GroupLeader:
                        return DistanceToGroup > Entity.BehavourBalance.GroupPatrolRadius;
                    case SmartAIGroupPart.SmartAiState.GroupPart:
                        return DistanceToLeader > Entity.BehavourBalance.PatrolRadius;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// Example: with GroupPatrolRadius 20, a leader starts evading beyond 20 and stops under
        /// 10. Non-group states end at once.
        /// </summary>
        public override bool IsEnded
        {
            get
            {
                SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;

                if (Entity.GroupPart != null)
                {
                    state = Entity.GroupPart.GroupState;
                }

                switch (state)
                {
                    case SmartAIGroupPart.SmartAiState.GroupLeader:
                        return DistanceToGroup < Entity.BehavourBalance.GroupPatrolRadius / 2f;
                    case SmartAIGroupPart.SmartAiState.GroupPart:
                        return DistanceToLeader < RandomizeDistance;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Half of PatrolRadius. It serves both as the member's end threshold and as the scatter
        /// radius around the leader.
        /// </summary>
        public float RandomizeDistance => Entity.BehavourBalance.PatrolRadius / 2;


        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);

            // A leader heads exactly to the group transform. A member aims one unit ahead of the
            // leader, since forward is a unit vector, scattered within RandomizeDistance. Any
            // other state targets its current position.
            switch (Entity.GroupPart.GroupState)
            {
                case SmartAIGroupPart.SmartAiState.GroupLeader:
                    _destination = Entity.GroupPart.Group.transform.position;
                    break;
                case SmartAIGroupPart.SmartAiState.GroupPart:
                    _destination =
                        SmartAIMove.RandomNavMeshPoint(
                            Entity.GroupPart.Group.Leader.transform.position + Entity.GroupPart.Group.Leader.forward,
                            RandomizeDistance);
                    break;
                default:
                    _destination = Entity.transform.position;
                    break;
            }

            Entity.Move.MoveTo(_destination);
        }


        public override void Execute()
        {
            // Measures the destination against the point one unit ahead of the leader. Example:
            // with PatrolRadius 9, once it is off by more than 4.5, a member retargets 3 units
            // ahead of the leader with a 3-unit spread. Leaders pass the check, but the switch
            // does nothing for them.
            if (Vector3.Distance(_destination,
                    Entity.GroupPart.Group.Leader.transform.position + Entity.GroupPart.Group.Leader.forward) >
                RandomizeDistance)
            {
                switch (Entity.GroupPart.GroupState)
                {
                    case SmartAIGroupPart.SmartAiState.GroupPart:
                        _destination =
                            SmartAIMove.RandomNavMeshPoint(Entity.GroupPart.Group.Leader.transform.position +
                                                           Entity.GroupPart.Group.Leader.forward *
                                                           Entity.BehavourBalance.PatrolRadius / 3,
                                Entity.BehavourBalance.PatrolRadius / 3);
                        Entity.Move.MoveTo(_destination);
                        break;
                }
            }
        }


        public override void Exit()
        {
        }


    }
}
