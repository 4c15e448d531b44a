/*
 * Provides three damage modifiers used by DamageReciever. ArmourModule reduces damage by
 * subtracting defences from the crush, pierce and slash values. SimpleBlockModule cancels frontal
 * hits while stamina remains, and SimpleInvuleModule zeroes damage while it is active. Each works
 * by changing DamageScores on an AttackData.
 */
using Game.Character;
using Game.DataBase.Classes;
using Patterns.Modularity;
using System;
using UnityEngine;

namespace Game.CombatSystem
{
    [Serializable]
    public class ArmourModule : Module<IArmourBalance>, IArmourModule
    {
        IArmourBalance _armourData;
        public ArmourModule(IArmourBalance balance) : base(balance)
        {
            _armourData = balance;
        }

        /// <summary>
        /// Changes data in place. Each penetration is clamped to 0..100, and their sum is taken as
        /// a fraction capped at 1, after which Entity.DamageAbsorption is subtracted. E.g. Crush 30
        /// vs defence 10 gives 20, Pierce 50 vs 20 gives 30, and Slash 0 gives 0; 50% of 40 damage
        /// is 20, and an absorption of 5 leaves 15, kept within 0..40.
        /// </summary>
        public virtual void ProcessArmour(AttackData data)
        {
            float crush = Mathf.Clamp(data.Crush - _armourData.CrushDefence, 0, 100);
            float pierce = Mathf.Clamp(data.Pierce - _armourData.PierceDefence, 0, 100);
            float slash = Mathf.Clamp(data.Slash - _armourData.SlashDefence, 0, 100);

            float persents = crush + pierce + slash;
            persents /= 100;
            data.DamageScores = Mathf.Clamp(Mathf.Clamp01(persents) * data.DamageScores - Entity.DamageAbsorption, 0, data.DamageScores);
        }

        /// <summary>
        /// Same formula as ProcessArmour, but applied to a new AttackData built from data, so the
        /// caller's object is left as passed.
        /// </summary>
        public AttackData CalculateDamage(AttackData data)
        {
            data = new AttackData(data);

            float crush = Mathf.Clamp(data.Crush - _armourData.CrushDefence, 0, 100);
            float pierce = Mathf.Clamp(data.Pierce - _armourData.PierceDefence, 0, 100);
            float slash = Mathf.Clamp(data.Slash - _armourData.SlashDefence, 0, 100);

            float persents = crush + pierce + slash;
            persents /= 100;
            data.DamageScores = Mathf.Clamp(Mathf.Clamp01(persents) * data.DamageScores - Entity.DamageAbsorption, 0, data.DamageScores);
            return data;
        }
    }

    // Модуль в иерархии damage reciever , который предоставлят методы для блокироания урона
    public class SimpleBlockModule : Module<DamageReciever>, IBlockModule
    {
        StaminaModule _stamina;
        public SimpleBlockModule(DamageReciever entity, StaminaModule stamina, SimpleBlockModule copy) : base(entity)
        {
            _stamina = stamina;
            if (copy != null)
            {
                OnBlock = copy.OnBlock;
            }
        }

        public bool IsActive { get; set; }
        public event Action<AttackData> OnBlock;

        /// <summary>
        /// Проверяет можно ли получить урон
        /// </summary>
        public void ProcessBlock(AttackData balance, Transform sender)
        {
            if (!IsActive) return;

            //блокируется если атака спереди
            Debug.DrawRay(Entity.transform.position, Entity.transform.forward, Color.red, 1);
            Debug.DrawLine(Entity.transform.position, sender.position, Color.red, 1);
            // Only attacks whose sender lies within 40 degrees of this object's forward direction
            // can be blocked.
            float n = Vector3.Angle(Entity.transform.forward, sender.position - Entity.transform.position);
            if (n < 40 )
            {
                //Блок если есть энергия
                if (_stamina)
                {
                    // Stamina is spent before the check, so a block that drains it to exactly zero
                    // lets the hit through. Without a StaminaModule nothing is blocked.
                    _stamina.DrowStamina(balance.StaminaDamage);
                }
                if (_stamina && _stamina.Stamina.Metric.CurrentValue != 0)
                {
                    balance.DamageScores = 0;
                    if (OnBlock != null)
                        OnBlock.Invoke(balance);
                }
            }
        }
    }

    /// <summary>
    /// Most simple invul
    /// </summary>
    public class SimpleInvuleModule : IInvulModule
    {
        public SimpleInvuleModule()
        {
        }

        public bool IsActive { get; set; }

        public void Process(AttackData balance)
        {
            if (IsActive)
                balance.DamageScores = 0;
        }
    }
}
