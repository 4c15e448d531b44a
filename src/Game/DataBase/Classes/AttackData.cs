/*
 * Attack settings: total damage, pierce, slash and crush damage, an attack lock and two stamina
 * values, all floats. Most of them are protected fields behind plain properties, so a derived
 * class such as AttackBalance can copy them directly. This copy constructor runs as the base step
 * of AttackBalance's copy constructor.
 */
namespace Game.DataBase.Classes
{
    /// <summary>
    /// Настройки атаки
    /// </summary>
    public class AttackData
    {
        public AttackData() { }
        public AttackData(AttackData copy)
        {
            // A null copy leaves every value at zero. Since all members are floats, the new object
            // shares nothing with the source.
            if (copy != null)
            {
                _damageScores = copy._damageScores;
                Pierce = copy.Pierce;
                Slash = copy.Slash;
                Crush = copy.Crush;
                _attackLock = copy._attackLock;
                _staminaDamage = copy._staminaDamage;
                _staminaValue = copy._staminaValue;
            }
        }

        /// <summary>
        /// DamageScores is stored on its own, and nothing here sums Pierce, Slash and Crush into
        /// it, so each value must be set separately.
        /// </summary>
        protected float _damageScores;

        protected float _attackLock;

        protected float _staminaDamage;
        protected float _staminaValue;

        /// <summary>
        /// Like the other properties, this accepts any float, including negative values, without
        /// checks.
        /// </summary>
        public float StaminaValue
        {
            get
            {
                return _staminaValue;
            }

            set
            {
                _staminaValue = value;
            }
        }

        public float StaminaDamage
        {
            get
            {
                return _staminaDamage;
            }

            set
            {
                _staminaDamage = value;
            }
        }

        /// <summary>
        /// Общий урон(дроп)
        /// </summary>
        public float DamageScores
        {
            get
            {
                return _damageScores;
            }

            set
            {
                _damageScores = value;
            }
        }
        /// <summary>
        /// Урон от колющего объекта
        /// </summary>
        public float Pierce { get; set; }

        /// <summary>
        /// Урон от режущего объекта
        /// </summary>
        public float Slash { get; set; }

        /// <summary>
        /// Урон от дробящего объекта
        /// </summary>
        public float Crush { get; set; }

        /// <summary>
        /// минимальный интервал между атаками(для контроля)
        /// </summary>
        public float AttackLock
        {
            get
            {
                return _attackLock;
            }

            set
            {
                _attackLock = value;
            }
        }
    }
}
