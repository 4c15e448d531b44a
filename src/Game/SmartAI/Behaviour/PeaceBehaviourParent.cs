/*
 * Selection of peaceful states that ends as soon as the entity has a target object, or when the
 * base selection reports ended.
 */
using Game.Environment.SmartAI;
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using Patterns.Modularity.ScriptableModularSystem;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/PeaceBehaviour")]
    public class PeaceBehaviourParent : NotfallableSelection
    {
        public override bool IsEnded => Entity.Target.TargetObject || base.IsEnded;
    }
}
