/*
 * Equipable item that adds an equip slot reference, durability, run speed and bonus inventory and
 * quick slots to BaseItem. ToString appends only the bonus inventory slots.
 */
namespace Game.DataBase.Classes
{
    public class Armour : BaseItem, IEquipable
    {
        public Game.Constants.EquipReference EquipReference { get; set; }

        public int Durability { get; set; }

        public float RunSpeed { get; set; }

        public int BonusInventorySlots { get; set; }

        public int BonusQuickSlots { get; set; }

        public override string ToString()
        {
            return base.ToString() + string.Format("[BonusInventorySlots {0}]", BonusInventorySlots);
        }
    }
}
