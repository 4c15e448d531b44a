/*
 * Consumable item giving food, health, water and energy regen. ToString prints only these four
 * values, without the base id or name.
 */
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class Food : BaseItem
    {
        public int FoodRegen
        {
            get; set;
        }

        public int HealthRegen
        {
            get; set;
        }

        public int WaterRegen
        {
            get; set;
        }

        public float EnergyRegen
        {
            get; set;
        }

        public override string ToString()
        {
            return string.Format("[FoodRegen {0}; HealthRegen {1}; WaterRegen {2}; EnergyRegen {3}]", FoodRegen, HealthRegen, WaterRegen, EnergyRegen);
        }
    }
}
