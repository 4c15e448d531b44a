/*
 * Row of the CraftPivot table describing a recipe's output and its requirements. All setters are
 * private; the two-argument constructor sets only ResultId and ResultCount. As its own
 * IEqualityComparer, it treats two pivots as equal when their RecepieId matches, and uses
 * RecepieId itself as the hash, so pivots with the same recipe but different results count as
 * equal. An instance can be passed to a collection that needs a comparer.
 */
using Patterns.Portable.SQLiteDatabase;
using System;
using System.Collections.Generic;

namespace Game.DataBase.Classes
{
    [TableAttribute(_name: "CraftPivot")]
    [Serializable]
    public class CraftPivot : IEqualityComparer<CraftPivot>
    {
        public CraftPivot() { }

        public CraftPivot(int resultId, int resultCount)
        {
            ResultId = resultId;
            ResultCount = resultCount;
        }
        public int RecepieId
        {
            get; private set;
        }
        public int PlayerLevel
        {
            get; private set;
        }

        public byte WorkbenchType
        {
            get; private set;
        }

        public byte WorkbenchLevel
        {
            get; private set;
        }

        public float Time
        {
            get; private set;
        }

        public int ResultId
        {
            get;private set;
        }

        public int ResultCount
        {
            get; private set;
        }

        public float ResultChance
        {
            get; private set;
        }

        public override string ToString()
        {
            return string.Format("[ RecepieId : {0}, ResultId {1}]", RecepieId, ResultId);
        }

        public bool Equals(CraftPivot x, CraftPivot y)
        {
            return x.RecepieId == y.RecepieId;
        }

        public int GetHashCode(CraftPivot obj)
        {
            return obj.RecepieId;
        }
    }
}
