/*
 * Behaviour asset for a creature that is being ridden. It reports itself neither active nor ended.
 */
using Game.SmartAI.Behaviour.ScriptableStates.Combat;
using UnityEngine;

namespace Game.SmartAI.Behaviour
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "ScriptableObjects/Behaviours/RidedBehaviour")]
    public class RidedBehaviour : NotfallableSelection
    {        
        public override bool IsActive
        {
            get { return false; }
        }

        public override bool IsEnded
        {
            get { return false; }
        }
    }
}
