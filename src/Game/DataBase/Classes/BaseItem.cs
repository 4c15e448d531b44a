/*
 * Base item data. Id and Name are backed by private [SerializeField] fields, so Unity's serializer
 * stores them. StackCount is an auto-property, which Unity's serializer does not store.
 */
using System;
using UnityEngine;

namespace Game.DataBase.Classes
{
    [Serializable]
    public class BaseItem
    {
        [SerializeField]
        private int _id;

        [SerializeField]
        private string _name;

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
            return string.Format("[BaseItem: Id={0}, Name={1}, StackCount={2} ]", Id, Name, StackCount);
        }
    }
}
