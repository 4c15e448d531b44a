/*
 * Animal state that counts as active whenever the creature has a target and an enabled nav agent,
 * yet does nothing on Enter, Execute or Exit and reports itself ended at every check.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    public class SwimBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fields

        Vector3 newDestPos;
        Vector3 oldRot;

        [SerializeField] private bool _isActive;
        float rotSpeed = 15f;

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
                // Stores each evaluation in _isActive before returning it.
                _isActive = (Entity.Target.TargetObject && Entity.Move.NavAgent.enabled);
                return _isActive;
            }
        }

        public override bool IsEnded
        {
            // Always ended, so during selection it never keeps the current slot against another
            // active state.
            get { return true; }
        }

        #endregion

        #region Methods

        public override void Enter()
        {

        }

        public override void Execute()
        {

        }

        public override void Exit()
        {

        }

        #endregion
    }
}
