/*
 * Base balance record whose Id and Name are Unity-serialized private fields, while StackCount is a
 * plain auto property that Unity does not serialize.
 */
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class BalanceBase
    {
        [SerializeField] private int _id;
        [SerializeField] private string _name;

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

        public int StackCount { get; set; }

        public override string ToString()
        {
            // Every subclass is labelled BaseItem here, since ToString is not overridden further
            // in these records.
            return string.Format("[BaseItem: Id={0}, Name={1}, StackCount={2} ]", Id, Name, StackCount);
        }
    }
}
