using System.Collections.Generic;
using Game.Constants;

namespace HelperSystem.Utils
{
    public static class HelperUtils
    {
        /// <summary>
        /// Item type ids (GameConveter.ToItemTypeId) of the items a player can equip.
        /// </summary>
        public static List<int> GetCanEquipItemsID()
        {
            return new List<int> { (int)ItemTypes.Armour, (int)ItemTypes.Weapon };
        }
    }
}
