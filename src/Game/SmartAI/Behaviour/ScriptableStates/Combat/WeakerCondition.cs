/*
 * Selection state that adds Parent, which returns the first TargetFoundBehaviourParent among the
 * entity's behaviour modules on each read.
 */
using UnityEngine;

namespace Game.SmartAI.Behaviour.ScriptableStates.Combat
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/WeakerCondition")]
    public class WeakerCondition : NotfallableSelection
    {
        public TargetFoundBehaviourParent Parent => Entity.Behaviour.FirstOrDefault<TargetFoundBehaviourParent>();
    }

}
