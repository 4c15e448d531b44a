/*
 * Database row counting purchases per shop entry, keyed by ShopId, with the latest purchase time.
 */
using Patterns.Portable.SQLiteDatabase;
using System;

namespace Game.Shop
{
    public class ShopHistoryData
    {
        [PrimaryKey]
        public int ShopId { get; set; }
        public int TransactionsCount { get; set; }
        public DateTime TransactionTime { get; set; }
    }
}
