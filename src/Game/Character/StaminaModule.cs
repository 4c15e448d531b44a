/*
 * Tracks a stamina pool that actions spend and that refills over time. TryStaminaDrow checks the
 * balance before spending, while DrowStamina always subtracts. Each spend stamps _refilTimer, and
 * Update refills only once _refillTime seconds have passed since the last spend. Both paths raise
 * OnStaminaPercentsChange, when it is set, with the new percentage.
 */
using Game.DataBase.Classes;
using Game.Environment;
using Patterns.RangedFloat;
using SciptableObjects.ScriptableEvents;
using System;
using UnityEngine;

namespace Game.Character
{
    [Serializable]
    public class StaminaModule : LogicComponent<DestroyableObject>
    {
        [SerializeField]
        SerializedMetric _stamina;
        [SerializeField]
        public SerializedMetric Stamina
        {
            get
            {
                if (_stamina == null)
                {
                    // Created on first access when none was assigned, built from (0, 100, 100).
                    _stamina = ScriptableObject.CreateInstance<SerializedMetric>();
                    _stamina.Metric = new RangedFloatValue(0, 100, 100);
                }
                return _stamina;
            }
        }
        public float refillFactor = 10;
        /// <summary>
        /// Starts at float.MinValue so refilling is allowed from the first frame.
        /// </summary>
        float _refilTimer = float.MinValue;
        [SerializeField]
        float _refillTime = 1f;
        public float drowFactor = 1.5f;

        [Header("Events")]
        [SerializeField]
        protected ScriptableEvent OnStaminaDrowFailed;
        [SerializeField]
        protected FloatScriptableEvent OnStaminaPercentsChange;

        void Update()
        {
            UpdateStamina();
        }

        /// <summary>
        /// When stamina is short, nothing is spent and only the failure event fires; e.g. with 3
        /// left, a cost of 5 returns false.
        /// </summary>
        public bool TryStaminaDrow(float value)
        {
            if (Stamina.Metric.CurrentValue < value)
            {
                if (OnStaminaDrowFailed != null)
                    OnStaminaDrowFailed.Execute();
                return false;
            }

            DrowStamina(value);
            return true;
        }

        public void DrowStamina(float value)
        {
            _refilTimer = Time.time;
            Stamina.Metric.CurrentValue -= value;
            if (OnStaminaPercentsChange != null)
                OnStaminaPercentsChange.Execute(Stamina.Metric.Percents);
        }
        public bool IsStaminaDrowing()
        {
            return false;
        }
        public bool CanDrow(AttackBalance attackBalance)
        {
            // A null balance counts as not affordable.
            return attackBalance != null && Stamina.Metric.CurrentValue >= attackBalance.StaminaValue;
        }
        public void UpdateStamina()
        {
            // With the defaults, after a drain the pool waits 1 second and then gains 10 per
            // second, so going from 40 back to 100 takes about 7 seconds in all. Refilling stops
            // only when CurrentValue equals MaxValue.
            if (IsStaminaDrowing())
            {
                DrowStamina(drowFactor * Time.deltaTime);
            }
            else if (_refilTimer + _refillTime < Time.time && Stamina.Metric.CurrentValue != Stamina.Metric.MaxValue)
            {
                Stamina.Metric.CurrentValue += Time.deltaTime * refillFactor;
                if (OnStaminaPercentsChange != null)
                    OnStaminaPercentsChange.Execute(Stamina.Metric.Percents);
            }
        }
    }
}
