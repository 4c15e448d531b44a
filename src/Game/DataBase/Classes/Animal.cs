/*
 * Balance record that adds a string AnimalId to the BalanceBase fields.
 */
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class Animal : BalanceBase
    {
        public string AnimalId { get; set; }
    }
}
