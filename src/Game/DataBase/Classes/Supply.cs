/*
 * Equippable item data that adds attack type, equip reference, durability and InteractDiscrease to
 * BaseItem, all as plain settable properties with no checks.
 */
using Game.Constants;
using UnityEngine;

namespace Game.DataBase.Classes
{
    public class Supply : BaseItem, IEquipable
    {

        public Supply() { }

        public AttackType AttackType { get; set; }
        public EquipReference EquipReference { get; set; }
        public int Durability { get; set; }
        public float InteractDiscrease { get; set; }
    }
}
