/*
 * While the effect is active it listens to PlayerLevelManager.OnExperienceAdd and adds
 * _bonusFactor times each positive gain to Data.LastExperience. Execute counts Data.TimeLeft down
 * by frame time, and the effect is complete at zero or below. Exit unsubscribes and grants the
 * whole collected bonus in one AddExperience call. Revert has to run before use to set TimeLeft to
 * _time, because a fresh BonusData has TimeLeft 0 and so is already complete.
 */
using System;
using Game.Character;
using UnityEngine;

namespace SciptableObjects.PowerupEffects.Complete
{
    /// <summary>
    /// For _time seconds every experience the player gains earns an extra share (_bonusFactor);
    /// the extra is collected in Data.LastExperience and handed to the player when the effect
    /// ends.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Effects/Experience Bonus")]
    public class ExperienceBonusEffect : SimpleContiniousEffect, IEffectDescription
    {
        [Serializable]
        public class BonusData
        {
            public float LastExperience;
            public float TimeLeft;
        }

        [SerializeField] private float _time = 300f;
        [SerializeField] private float _bonusFactor = 0.5f;
        [SerializeField] private string _name = "ExperienceBonus";
        [SerializeField] private string _description = "ExperienceBonus.Description";
        [SerializeField] private Sprite _icon;

        public BonusData Data = new BonusData();

        public string Name => _name;
        public string Description => _description;
        public Sprite Icon => _icon;

        public override bool IsComplete => Data.TimeLeft <= 0;

        public override void Revert()
        {
            Data = new BonusData { TimeLeft = _time };
        }

        public override void ApplyTo(GameObject go)
        {
            base.ApplyTo(go);
            // Removing before adding keeps a second ApplyTo from subscribing twice, which would
            // count every gain twice.
            PlayerLevelManager.OnExperienceAdd -= CollectBonus;
            PlayerLevelManager.OnExperienceAdd += CollectBonus;
        }

        public override void Execute()
        {
            Data.TimeLeft -= Time.deltaTime;
            OnEffectUpdatedExecute();
        }

        public override void Exit()
        {
            base.Exit();
            // Unsubscribing before the grant means that, if AddExperience raises OnExperienceAdd,
            // the granted bonus is not collected again.
            PlayerLevelManager.OnExperienceAdd -= CollectBonus;
            float bonus = Data.LastExperience;
            Data.LastExperience = 0;
            if (bonus > 0 && PlayerLevelManager.Instance)
            {
                PlayerLevelManager.Instance.AddExperience(bonus);
            }
        }

        private void CollectBonus(float experience)
        {
            if (experience > 0)
            {
                // With _bonusFactor 0.5, gains of 40 and 10 collect 20 + 5 = 25, paid out on Exit.
                Data.LastExperience += experience * _bonusFactor;
            }
        }
    }
}
