/*
 * Pursuit state that runs while the target-found parent reports greater power and the nav agent is
 * enabled. It samples the nav mesh near the target and moves there each tick at run speed, until
 * within StalkingRadius of the target or the target is lost.
 */
using Game.Environment.SmartAI;
using Patterns.Portable.SimpleStateMachine;
using UnityEngine;

namespace Game.SmartAI.Behaviour.Obsolete.CharacterStates
{
    [System.Serializable]
    public class PursueBehaviourState : SimpleState<Game.Environment.SmartAI.SmartAI>
    {
        #region Fields

        [SerializeField] private bool _isActive;
        [SerializeField] UnityEngine.AI.NavMeshHit _hit;
        [SerializeField] Vector3 _destination;
        bool _samplerPosition;

        #endregion

        #region Constructors

        public PursueBehaviourState(Game.Environment.SmartAI.SmartAI entity) : base(entity)
        {

        }

        #endregion

        #region Properties

        public ScriptableStates.Combat.TargetFoundBehaviourParent Parent
        {
            get
            {
                return Entity.Behaviour.FirstOrDefault<SmartAI.Behaviour.ScriptableStates.Combat.TargetFoundBehaviourParent>();
            }
        }

        public override bool IsActive
        {
            // Order matters: SamplerPosition runs only after the power and agent checks, and it
            // returns false with no target before IsNear would read the target's position.
            get { return _isActive = (Entity.Behaviour.FirstOrDefault<SmartAI.Behaviour.ScriptableStates.Combat.TargetFoundBehaviourParent>().IsPowerGreater && Entity.Move.NavAgent.enabled) && SamplerPosition && !IsNear; }
        }

        public bool IsNear
        {
            get { return (Entity.transform.position - Entity.Target.TargetObject.DamageReciever.transform.position).magnitude < Entity.BehavourBalance.StalkingRadius; }
        }

        bool SamplerPosition
        {
            get
            {
                if (Entity.Target.TargetObject == false)
                {
                    return false;
                }

                // Finds the nearest nav-mesh point within StalkingRadius of the target using area
                // mask 1. As a side effect _destination takes the hit position, so reading this
                // property also refreshes the move goal.
                _samplerPosition = UnityEngine.AI.NavMesh.SamplePosition(Entity.Target.TargetObject.DamageReciever.transform.position, out _hit, Entity.BehavourBalance.StalkingRadius, 1);
                _destination = _hit.position;
                return _samplerPosition;
            }
        }

        public override bool IsEnded
        {
            // Short-circuits so IsNear is read only while a target exists.
            get { return Entity.Target.TargetObject == false || IsNear; }
        }


        #endregion

        #region Methods

        public override void Enter()
        {
            Entity.Move.LerpSpeed(Entity.BehavourBalance.RunSpeed);
        }

        public override void Execute()
        {
            // Re-samples each tick so the goal follows a moving target, and issues no move when
            // sampling fails.
            if (SamplerPosition)
            {
                Entity.Move.MoveTo(_destination);
                Debug.DrawLine(Entity.transform.position, _destination);
            }
        }

        public override void Exit()
        {


        }

        #endregion
    }
}
