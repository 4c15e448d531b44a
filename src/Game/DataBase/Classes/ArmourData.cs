/*
 * Armour defence values per source, mapped to the ArmourBalance table, with a copy constructor for
 * making independent copies.
 */
using UnityEngine;
using Patterns.Portable.SQLiteDatabase;

namespace Game.DataBase.Classes
{
    /// <summary>
    /// Баланс брони
    /// </summary>
    [Table("ArmourBalance")]
    public class ArmourData : IArmourBalance
    {
        public ArmourData() { }
        public ArmourData(ArmourData copy)
        {
            // A null copy leaves the defaults: a null Source and zero for every defence value and
            // for DamageAbsorption.
            if (copy != null)
            {
                Source = copy.Source;

                PierceDefence = copy.PierceDefence;
                SlashDefence = copy.SlashDefence;
                CrushDefence = copy.CrushDefence;
                DamageAbsorption = copy.DamageAbsorption;
            }
        }

        public string Source { get; set; }


        public float PierceDefence { get; set; }


        public float SlashDefence { get; set; }


        public float CrushDefence { get; set; }


        public float DamageAbsorption { get; set; }
    }
}
