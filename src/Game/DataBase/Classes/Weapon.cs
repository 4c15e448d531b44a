/*
 * Serializable equippable item whose attack type is kept in a serialized field, with a ToString
 * that shows its identity for logging.
 */
using Game.Constants;
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class Weapon : BaseItem, IEquipable
    {


        /// <summary>
        /// Unity serializes this field but not the auto-properties EquipReference and Durability.
        /// </summary>
        [SerializeField]
        private AttackType _attackType;

        public EquipReference EquipReference { get; set; }
        public int Durability { get; set; }

        public AttackType AttackType
        {
            get
            {
                return _attackType;
            }

            set
            {
                _attackType = value;
            }
        }

        public override string ToString()
        {
            // Attack type and durability are left out of this output.
            return string.Format("[BaseItem: Id={0}, Name={1},   StackCount={2}, EquipReference = {3} ]", Id, Name, StackCount, EquipReference);
        }
    }
}
