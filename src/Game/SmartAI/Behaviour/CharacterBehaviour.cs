/*
 * State machine manager for characters that builds a fresh state machine over the root and
 * registers idle, patrol, pursue, escape and die states.
 */
using Game.Environment.SmartAI;
using Game.SmartAI.Behaviour.Obsolete.CharacterStates;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    public class CharacterBehaviour : StateMachineManagerBase
    {
        #region Fields

        [Space(10)]
        [SerializeField] protected IdleBehaviourState _idleState;
        [SerializeField] protected PatrolBehaviourState _patrolState;
        [SerializeField] protected PursueBehaviourState _pursueState;
        [SerializeField] protected EscapeBehaviourState _escapeState;
        [SerializeField] protected DieBehaviourState _dieState;

        #endregion

        #region Methods

        public override void Initialize(Game.Environment.SmartAI.SmartAI root)
        {
            StateMachine = new SimpleStateMachine<Game.Environment.SmartAI.SmartAI, SimpleState<Game.Environment.SmartAI.SmartAI>>(root);

            _idleState = new IdleBehaviourState(root);
            _patrolState = new PatrolBehaviourState(root);
            _pursueState = new PursueBehaviourState(root);
            _escapeState = new EscapeBehaviourState(root);
            _dieState = new DieBehaviourState(root);

            // Registration order sets priority: SelectStates scans from the end, so die is tested
            // first and idle last. For example, an active escape replaces a running patrol before
            // patrol's own IsEnded is even checked.
            StateMachine.Initialize(_idleState, _patrolState, _pursueState, _escapeState, _dieState);
        }

        #endregion
    }
}
