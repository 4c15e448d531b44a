/*
 * Escape state for a creature that has a target while the target-found parent does not report
 * greater power. Enter picks a random nav-mesh point away from the target, or near the leader for
 * a group member, and sends the agent there. Execute keeps easing toward run speed. IsInitialized
 * links Enter, IsEnded and Exit, keeping the arrival test on while the escape runs.
 */
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class EscapeBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fiedls

        public float _sqrMagnitude;
        public bool IsInitialized;
        public Vector3 EscapeDestination;

        #endregion

        #region Constructors

        public EscapeBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public float SqrMagnitude
        {
            // Horizontal squared distance: scaling by (1,0,1) drops height. Example: position
            // (3,5,4) against destination (0,0,0) gives 3²+4² = 25, which is also cached in
            // _sqrMagnitude.
            get { return _sqrMagnitude = Vector3.Scale(Entity.transform.position - EscapeDestination, Vector3.one - Vector3.up).sqrMagnitude; }
        }

        public float SqrStopingDistance
        {
            get { return 1; }
        }

        public ScriptableStates.Combat.TargetFoundBehaviourParent Parent
        {
            get
            {
                return Entity.Behaviour.FirstOrDefault<SmartAI.Behaviour.ScriptableStates.Combat.TargetFoundBehaviourParent>();
            }
        }

        public override bool IsActive
        {
            // Before Enter, IsInitialized is false, so any target with no power advantage
            // qualifies. Once running, it stays active while more than 1 unit (squared 1) from the
            // destination.
            get { return Entity.Target.TargetObject != false && !Parent.IsPowerGreater && (IsInitialized == false || SqrMagnitude > SqrStopingDistance); }
        }

        public override bool IsEnded
        {
            // Ends once a destination exists and the creature has reached it, so a finished
            // escape gives way to any other active state on the next selection.
            get { return IsInitialized && SqrMagnitude < (SqrStopingDistance * SqrStopingDistance); }
        }

        #endregion

        #region Methods

        public override void Enter()
        {
            SmartAIGroupPart.SmartAiState state = SmartAIGroupPart.SmartAiState.Single;
            if (Entity.GroupPart != null)
            {
                state = Entity.GroupPart.GroupState;
            }

            switch (state)
            {
                case SmartAIGroupPart.SmartAiState.GroupPart:
                    // Group members scatter within PatrolRadius around the leader instead of
                    // fleeing from the target.
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint(Entity.GroupPart.Group.Leader.transform.position, Entity.BehavourBalance.PatrolRadius);
                    break;
                case SmartAIGroupPart.SmartAiState.Single:
                case SmartAIGroupPart.SmartAiState.GroupLeader:
                    // Flees along the target-to-self direction with the sample centre
                    // ReactionRadius beyond the creature. Example: self at the origin, target at
                    // (0,0,-5) and radius 10 give centre (0,0,10), then a random point within 10
                    // of it.
                    EscapeDestination = SmartAIMove.RandomNavMeshPoint((Entity.transform.position) + ((Entity.transform.position - Entity.Target.TargetObject.DamageReciever.transform.position).normalized * Entity.BehavourBalance.ReactionRadius), Entity.BehavourBalance.ReactionRadius);
                    break;
                default:
                    // Unknown states keep the previous EscapeDestination.
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }

            // Setting this flag enables the arrival check in IsEnded until Exit.
            IsInitialized = true;
            Entity.Move.NavAgent.SetDestination(EscapeDestination);
        }

        public override void Execute()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
        }

        public override void Exit()
        {
            IsInitialized = false;
        }


        #endregion
    }
}
