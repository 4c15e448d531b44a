/*
 * Database record keyed by item Id that flags whether the item was watched in crafting and whether
 * it was added to the inventory.
 */
namespace Game.DataBase.Classes{ 
    using Constants;
    using UnityEngine;
    using Patterns.Portable.SQLiteDatabase;

    public class ItemGameInfo : IIndificator
    {
        [PrimaryKey]
        public int Id { get; set; }

        public bool CraftWatched { get; set; }

        public bool InventoryAdded { get; set; }
    }

}
