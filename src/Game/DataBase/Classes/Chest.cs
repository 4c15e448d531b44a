/*
 * Item type that adds a capacity value to BaseItem.
 */
using UnityEngine;

namespace Game.DataBase.Classes
{
    public class Chest : BaseItem
    {
        public int Capasity { get; set; }
    }
}
