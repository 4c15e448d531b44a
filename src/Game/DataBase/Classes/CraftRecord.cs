/*
 * Row of the CraftTable that pairs one recipe id with one resource id and that resource's count.
 */
using System;
using Patterns.Portable.SQLiteDatabase;

namespace Game.DataBase.Classes
{
    [TableAttribute(_name:"CraftTable")]
    [Serializable]
    public class CraftRecord
    {
        public int RecepieId
        {
            get;set;
        }
        public int ResourceId
        {
            get; set;
        }
        public int ResourceCount
        {
            get; set;
        }
    }
}
