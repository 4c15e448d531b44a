/*
 * A parent state that is active only while this AI outranks its target and can hurt it. It ends as
 * soon as that stops holding, and while it runs it keeps the AI looking at the target.
 */
using Game.Environment.SmartAI;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable,
     CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/StrongerCondition")]
    public class StrongerCondition : NotfallableSelection
    {
        public TargetFoundBehaviourParent Parent
        {
            get { return Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>(); }
        }

        public override bool IsActive
        {
            get { return Parent.IsPowerGreater && base.IsActive; }
        }

        public override bool IsEnded
        {
            get { return Parent.IsPowerGreater == false || base.IsEnded; }
        }

        public override void Execute()
        {
            base.Execute();
            // The look point is set on every update, so it follows a moving target.
            Entity.Move.LookAt(Entity.Target.TargetObject.LookPosition);
        }

        public override void Exit()
        {
            base.Exit();
            Entity.Move.LookAt(Vector3.zero);
        }
    }
}
