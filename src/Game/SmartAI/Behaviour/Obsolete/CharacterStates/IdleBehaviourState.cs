/*
 * Idle fallback state that is always active, so selection reaches it when nothing else applies. It
 * stops the creature and waits a random time drawn from randomWaitRange.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using Patterns.RangedFloat;
using UnityEngine;
using UnityEngine.AI;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class IdleBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fields

        private float _timer;
        private float _nextStateTime;

        public RangedFloat randomWaitRange = new RangedFloat(2f, 5f);

        #endregion

        #region Constructors

        public IdleBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public override bool IsActive
        {
            get { return true; }
        }

        public override bool IsEnded
        {
            // Ends on timeout, on gaining a target, or below 0.1 health percent. Example: entered
            // at 100 with a 3 second draw, it ends once Time.time passes 103.
            get { return Time.time - _timer > _nextStateTime || Entity.Target.TargetObject || Entity.DamageReciever.Health.Percents < 0.1f; }
        }

        #endregion

        #region Methods

        public override void Enter()
        {
            Entity.Move.LerpSpeed(0);
            _timer = Time.time;
            _nextStateTime = randomWaitRange.RandomValue;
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
