/*
 * Attack settings per source and attack id, mapped to the AttackBalance table, that extend
 * AttackData with distance and cooldown. Copies come either from the copy constructor, which first
 * copies the base part through base(data), or from Clone.
 */
using Patterns.Portable.SQLiteDatabase;
using System;
using UnityEngine;


namespace Game.DataBase.Classes
{
    /// <summary>
    /// Данные об атаках для баланса
    /// </summary>
    [Serializable]
    [Table("AttackBalance")]
    public class AttackBalance : AttackData
    {

        /// <summary>
        /// This field is neither public nor marked SerializeField, so Unity's serializer skips
        /// AttackSource, unlike the three fields below.
        /// </summary>
        protected string _attackSource;
        [SerializeField]
        private int _attackId;
        [SerializeField]
        private float _attackDistance;
        [SerializeField]
        protected float _attackCooldown;

        public AttackBalance() { }
        public AttackBalance(AttackBalance data) : base(data)
        {
            // The base constructor has already copied the AttackData part, and a null source
            // leaves every value at its default.
            if (data != null)
            {
                _attackId = data._attackId;
                _attackSource = data._attackSource;

                AttackDistance = data.AttackDistance;
                _attackCooldown = data.AttackCooldown;
            }
        }

        public AttackBalance Clone()
        {
            // A shallow copy is enough because every member is a float, an int or an immutable
            // string, so the clone shares no mutable state. The cast cannot fail, since the
            // runtime type is at least AttackBalance.
            return MemberwiseClone() as AttackBalance;
        }

        /// <summary>
        /// дистанция атаки
        /// </summary>
        public float AttackDistance
        {
            get
            {
                return _attackDistance;
            }

            set
            {
                _attackDistance = value;
            }
        }

        /// <summary>
        /// Источник атаки
        /// </summary>
        public string AttackSource
        {
            get
            {
                return _attackSource;
            }

            set
            {
                _attackSource = value;
            }
        }

        public int AttackId
        {
            get
            {
                return _attackId;
            }

            set
            {
                _attackId = value;
            }
        }

        /// <summary>
        /// Время перезарядки атаки
        /// </summary>
        public float AttackCooldown
        {
            get
            {
                return _attackCooldown;
            }

            set
            {
                _attackCooldown = value;
            }
        }

    }
}
