/*
 * Swim state for characters that is active whenever a target exists and the nav agent is enabled,
 * and moves toward the target's damage receiver each tick. It reports itself ended at every check,
 * so it never holds the current slot against another active state.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class SwimBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fields

        [SerializeField] private bool _isActive;
        public Vector3 RunDestination;

        #endregion

        #region Constructors

        public SwimBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public override bool IsActive
        {
            get
            {
                // Stores the latest evaluation in _isActive.
                _isActive = (Entity.Target.TargetObject && Entity.Move.NavAgent.enabled);
                return _isActive;
            }
        }

        public override bool IsEnded
        {
            get { return true; }
        }

        #endregion

        #region Methods

        public override void Enter()
        {

        }

        public override void Execute()
        {
            Entity.Move.MoveTo(Entity.Target.TargetObject.DamageReciever.transform.position);
        }

        public override void Exit()
        {

        }

        #endregion
    }
}
