/*
 * Inventory record that also carries the id of the chest handler holding it.
 */
using System;

namespace Game.DataBase.Classes
{
    public class ChestRecord : InventoryRecord
    {

        public int HandlerId { get; set; }

        /// <summary>
        /// Merges by adding rec2's Count into rec1 and returning rec1 itself, so the left operand
        /// changes. For example, counts 3 and 5 leave rec1 at 8. Records with different ids throw.
        /// </summary>
        public static ChestRecord operator +(ChestRecord rec1, ChestRecord rec2)
        {
            if (rec1.Id != rec2.Id)
            {
                throw new Exception("Cant add Records with defferent id");
            }

            rec1.Count += rec2.Count;

            return rec1;
        }

        /// <summary>
        /// A null record gives null. EquipedCount and RecoveryTime are not carried over, so they
        /// start at their defaults.
        /// </summary>
        public static ChestRecord FromInventoryRecord(InventoryRecord record, int handlerId)
        {
            if (record == null)
            {
                return null;
            }

            return new ChestRecord()
            {
                Name = record.Name,
                Count = record.Count,
                Id = record.Id,
                Durability = record.Durability,
                HandlerId = handlerId
            };
        }

        public override string ToString()
        {
            return string.Format("[InventoryDB_Record: ItemID={0}, name={1},  count={2}, durability={3}, handlerId = {4}", Id, Name, Count, Durability, HandlerId);
        }
    }
}
