/*
 * Heals the affected object's IHealth gradually, spreading a total amount over a set duration as
 * Execute is called each frame. Revert restores the remaining time to the full duration, and
 * IsComplete becomes true once that time drops to zero or below.
 */
using Game.Character.PlayerStats.Interfaces.Stats;
using SciptableObjects.PowerupEffects;
using UnityEngine;

namespace SciptableObjects.PowerupEffects.Complete
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Effects/Heal Up")]
    public class ContinuousHealEffect : SimpleContiniousEffect
    {
        IHealth _effected;
        [SerializeField] float _totalHeal;
        [SerializeField] float _time;
        [SerializeField] float _executionTime;


        public float ExecutionTime
        {
            get
            {
                return _executionTime;
            }

            set
            {
                _executionTime = value;
            }
        }

        public override bool IsComplete
        {
            get
            {
                return ExecutionTime <= 0;
            }
        }

        public override void ApplyTo(GameObject go)
        {
            base.ApplyTo(go);
            // The target must have an IHealth component, because Execute uses it without a check.
            _effected = go.GetComponent<IHealth>();
        }

        public override void Revert()
        {
            base.Revert();
            ExecutionTime = _time;
        }

        public override void Exit()
        {

        }

        public override void Execute()
        {
            // Heals the frame's share of the duration; e.g. 10 heal over 2 s, 0.1 s frame gives 0.5.
            _effected.Health.CurrentValue += _totalHeal * Time.deltaTime / _time;
            // Remaining time shrinks by the same frame time used for the heal, so the full amount
            // has been given at about the moment the effect completes.
            ExecutionTime -= Time.deltaTime;
        }
    }
}
