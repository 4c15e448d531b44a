/*
 * Peace-behaviour variant active only while a Tame component reports tamable. Its own IsEnded
 * replaces the parent's target check.
 */
using Game.Environment.SmartAI;
using UnityEngine;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/TamableBehaviourState")]
    public class TamableBehaviourState : PeaceBehaviourParent
    {
        public override bool IsActive => Entity.Tame && Entity.Tame.IsTamable;
        public override bool IsEnded => !IsActive;
    }
}
