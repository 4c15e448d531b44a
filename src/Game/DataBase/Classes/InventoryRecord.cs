/*
 * Serializable stack of one item in an inventory: id, name, count, equipped count, durability and
 * recovery time.
 */
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class InventoryRecord
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private string _name;

        [SerializeField]
        private int _count;

        [SerializeField]
        public int _equipedCount;

        [SerializeField]
        public int _durability;

        [SerializeField]
        public DateTime _recoveryTime;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }
        public int EquipedCount
        {
            get { return _equipedCount; }
            set { _equipedCount = value; }
        }

        public int Durability
        {
            get { return _durability; }
            set { _durability = value; }
        }

        public DateTime RecoveryTime
        {
            get { return _recoveryTime; }
            set { _recoveryTime = value; }
        }

        /// <summary>
        /// Calls the instance Copy on the argument, so a null argument throws
        /// NullReferenceException.
        /// </summary>
        public static InventoryRecord Copy(InventoryRecord copy)
        {
            return copy.Copy();
        }

        /// <summary>
        /// Builds a new record with all six values. Later changes to the copy's counts or
        /// durability do not affect the source.
        /// </summary>
        public InventoryRecord Copy()
        {
            return new InventoryRecord()
            {
                Id = Id,
                Name = Name,
                Count = Count,
                EquipedCount = EquipedCount,
                Durability = Durability,
                RecoveryTime = RecoveryTime
            };
        }

        /// <summary>
        /// Adds rec2's Count into rec1 and returns rec1 itself rather than a new record. So c = a +
        /// b also changes a, and c and a are the same object. For example, counts 3 and 5 give 8 on
        /// both. Records with different ids throw an Exception.
        /// </summary>
        public static InventoryRecord operator +(InventoryRecord rec1, InventoryRecord rec2)
        {
            if (rec1.Id != rec2.Id)
            {
                throw new Exception("Cant add Records with defferent id");
            }

            rec1.Count += rec2.Count;

            return rec1;
        }

        public override string ToString()
        {
            return string.Format("[Id = {0}, Count = {1}, Durability = {2}, Name = {3}, RecoveryTime = {4}]",
                Id,
                Count,
                Durability,
                Name,
                RecoveryTime
                );
        }

        public void OnValidate()
        {
            Id = _id;
        }
    }
}
