/*
 * Patrol state for a creature with no target. Enter picks a random nav-mesh point around the
 * creature, its group or its leader and moves there. Execute blends speed from walk to run by the
 * remaining distance, and the state ends on a target or on arrival. EscapeDestinationInited marks
 * a destination picked by Enter and is cleared with it in Exit.
 */
using Game.Environment.SmartAI;
using Game.Environment.SmartAI.Modules;
using Patterns.Portable.SimpleStateMachine;
using Patterns.RangedFloat;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class PatrolBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fields

        public float _sqrMagnitude;
        public bool EscapeDestinationInited;
        public Vector3 PatrolDestination;

        public RangedFloat WalkRunDistance = new RangedFloat(10, 20);

        #endregion

        #region Constructors

        public PatrolBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public float SqrMagnitude
        {
            // Projecting onto the plane with normal up drops the vertical part, so only horizontal
            // distance counts.
            get { return _sqrMagnitude = Vector3.ProjectOnPlane(PatrolDestination - Entity.transform.position, Vector3.up).sqrMagnitude; }
        }

        public override bool IsActive
        {
            get { return (SqrMagnitude > Mathf.Pow(Entity.Move.NavAgent.stoppingDistance, 2)) && !Entity.Target.TargetObject; }
        }

        public override bool IsEnded
        {
            // Ends when no destination has been picked, when a target appears, or within 1 unit of
            // the destination.
            get { return Entity.Target.TargetObject || (!EscapeDestinationInited || SqrMagnitude < (1)); }
        }

        #endregion

        #region Methods

        public override void Enter()
        {
            PatrolDestination = CalculateDestination(Entity);
            EscapeDestinationInited = true;
            Entity.Move.MoveTo(PatrolDestination);

        }

        public override void Execute()
        {
            // t is the remaining horizontal distance mapped through WalkRunDistance, which spans
            // 10 to 20.
            var t = WalkRunDistance.Percents(Mathf.Sqrt(SqrMagnitude));

            // Linear blend: with walk 2, run 6 and t 0.5, the target speed is 4.
            Entity.Move.LerpSpeed(Entity.BehavourBalance.WalkSpeed + ((Entity.BehavourBalance.RunSpeed - Entity.BehavourBalance.WalkSpeed) * t));
        }

        public override void Exit()
        {
            EscapeDestinationInited = false;
            PatrolDestination = Vector3.zero;
        }

        public Vector3 CalculateDestination(Game.Environment.SmartAI.SmartAI entity)
        {
            Vector3 point = entity.transform.position;
            float radius = 0;

            // A creature without a GroupPart patrols as a single one.
            switch (Entity.GroupPart != null ? Entity.GroupPart.GroupState : SmartAIGroupPart.SmartAiState.Single)
            {
                case SmartAIGroupPart.SmartAiState.GroupLeader:
                    // A leader patrols around the group object's position.
                    radius = entity.BehavourBalance.GroupPatrolRadius;
                    point = entity.GroupPart.Group.transform.position;
                    break;
                case SmartAIGroupPart.SmartAiState.GroupPart:
                    radius = entity.BehavourBalance.GroupPatrolRadius;
                    // Members stay within GroupPatrolRadius of the leader.
                    point = entity.GroupPart.Group.Leader.position;
                    break;
                case SmartAIGroupPart.SmartAiState.Single:
                    radius = entity.BehavourBalance.PatrolRadius;
                    // A single creature samples around a point a third of PatrolRadius ahead: with
                    // radius 9 the centre is 3 units in front and the search reaches 9.
                    point = entity.transform.position + (entity.transform.forward * entity.BehavourBalance.PatrolRadius / 3);
                    break;
                case SmartAIGroupPart.SmartAiState.Undefined:
                default:
                    // Falls through with radius 0 around the creature's own position.
                    Debug.LogWarning("Entity.State Warning");
                    break;
            }

            return SmartAIMove.RandomNavMeshPoint(point, radius);
        }

        #endregion
    }
}
