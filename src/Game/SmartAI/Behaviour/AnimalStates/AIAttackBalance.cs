/*
 * Attack balance row mapped to the AttackBalance table, adding a readable and writable chance
 * value to the inherited data.
 */
using Game.DataBase.Classes;
using Patterns.Portable.SQLiteDatabase;

namespace Game.SmartAI.Behaviour.AnimalStates
{
    [System.Serializable]
    [Table("AttackBalance")]
    public class AIAttackBalance : AttackBalance
    {
        private float _chance;

        public float Chance { get { return _chance; } set { _chance = value; } }
    }
}
