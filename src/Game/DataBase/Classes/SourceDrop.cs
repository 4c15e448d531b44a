/*
 * Holds one SourceDrop row: the source, the dropped item, a count and a chance stored as text. The
 * row converts implicitly into inventory, item or drop entries, and each takes its Id from
 * GameConveter.ToId on the drop name. ToInventoryRecord pairs an array of rows with their parsed
 * rates.
 */
using UnityEngine;
using System.Globalization;
using Game.Constants;
using Game.Interaction;
using Patterns.Portable.SQLiteDatabase;
using System;
using Game.Interaction.GameInteractables;

namespace Game.DataBase.Classes
{
    [Serializable]
    [Table("SourceDrop")]
    public class SourceDrop
    {
        public SourceDrop() { }

        /// <summary>
        /// Название источника
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// Название выпавшего предмета
        /// </summary>
        public string DropName { get; set; }

        /// <summary>
        /// Колличество элементов
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Шанс выпадения
        /// </summary>
        public string DropChance { get; set; }

        /// <summary>
        /// Accepts either decimal separator, so "0,25" becomes "0.25" and parses to 0.25f. Null
        /// text throws NullReferenceException, non-numeric text throws FormatException, and the
        /// text is parsed again on every read.
        /// </summary>
        public float DropChanceFloat => float.Parse(DropChance.Replace(',', '.'), CultureInfo.InvariantCulture);

        public static implicit operator InventoryRecord(SourceDrop drops)
        {
            return new InventoryRecord()
            {
                Name = drops.DropName,
                Count = drops.Count,
                Id = GameConveter.ToId(drops.DropName),
                Durability = 100
            };
        }

        public static implicit operator ItemRecord(SourceDrop drops)
        {
            return new ItemRecord(
                GameConveter.ToId(drops.DropName),
                drops.DropName,
                drops.Count
                );
        }

        public static implicit operator DropItem(SourceDrop drops)
        {
            return new DropItem(GameConveter.ToId(drops.DropName),drops.DropName,drops.Count, drops.DropChanceFloat);
        }

        /// <summary>
        /// Keeps the input order and length. An empty array gives an empty result, and a null array
        /// or a null element throws.
        /// </summary>
        public static PairInvenyoryRecordRate[] ToInventoryRecord(SourceDrop[] drops)
        {
            var list = new PairInvenyoryRecordRate[drops.Length];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = new PairInvenyoryRecordRate();
                list[i].record = drops[i];
                list[i].rate = drops[i].DropChanceFloat;
            }
            return list;
        }
    }
}
