/*
 * Evade state that runs a grouped creature back to its group. It becomes active once the creature
 * strays beyond PatrolRadius from the group transform, retargets the group position each tick, and
 * ends inside half that radius or when the group is gone.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class EvadeBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Constructors

        public EvadeBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public override bool IsActive
        {
            get { return Entity.GroupPart != null && Entity.GroupPart.Group != null && Distance > Entity.BehavourBalance.PatrolRadius; }
        }

        public float Distance
        {
            get { return (Entity.transform.position - Entity.GroupPart.Group.transform.position).magnitude; }
        }

        public override bool IsEnded
        {
            // The gap between the start and end thresholds keeps the state from flicking on and
            // off: with PatrolRadius 10 it starts beyond 10 and stops under 5.
            get { return Entity.GroupPart.Group == null || Distance < Entity.BehavourBalance.PatrolRadius/2; }
        }

        #endregion

        #region Methods

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
        }

        public override void Execute()
        {
            if (Entity.GroupPart.Group == null)
            {
                return;
            }
            Entity.Move.NavAgent.SetDestination(Entity.GroupPart.Group.transform.position);
        }

        public override void Exit()
        {

        }

        #endregion
    }
}
