/*
 * Condition that becomes active once game time passes a timer that Execute sets.
 */
using UnityEngine;
using Patterns.Modularity.ScriptableModularSystem;




namespace Patterns.Modularity.ScriptableModularSystem {

    [CreateAssetMenu( menuName = "ScriptableObjects/Conditions/RandomCooldown" )]
    public class RandomCooldownCondition : SerializableCondition
    {
        float _timer;
        [SerializeField]
        Patterns.RangedFloat.RangedFloat _delay;


        public override bool IsActive
        {
            get
            {
                return Time.time > _timer;
            }
        }

        public override void Execute()
        {
            // Restarts the cooldown from the current time: at time 10 with a drawn delay of 2.5,
            // IsActive turns true after 12.5.
            _timer = Time.time + _delay.RandomValue;
        }
    }
}
