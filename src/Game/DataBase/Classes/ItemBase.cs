/*
 * Item data is built in three layers: ItemBase holds id, name and count, DropItem adds a rate, and
 * ItemRecord adds an inventory position, a stack limit and durability. ItemRecord locates itself
 * by HandlerId and SlotId. ComplexId joins these two into the single string that serves as the
 * SQLite primary key and as the basis for equality and hashing. The stack limit comes from the
 * item type of Id: 1 for armour and weapons, 30 for everything else. It is filled in lazily
 * whenever the stored limit is zero. Each copy constructor copies its own layer's fields and
 * passes the rest to the base constructor.
 */
using System;
using Game.Constants;
using UnityEngine;

namespace Game.DataBase.Classes {
    // Мнимый класс. Базовый класс айтема.
    [Serializable]
    public class ItemBase : IIndificator {

        #region SERIALIZED FIELDS
        [SerializeField] private int _id;
        [SerializeField] private string _name;
        [SerializeField] private int _count;
        #endregion
        #region ctors
        /// <summary>
        /// Copies id, name and count through the properties and leaves the source untouched.
        /// </summary>
        public ItemBase(ItemBase copy) {
            Id = copy.Id; Name = copy.Name; Count = copy.Count;
        }

        public ItemBase (int id, string name, int count) {
            _id = id; _name = name; _count = count;
        }

        /// <summary>
        /// Leaves id 0, name null and count 0 until the properties are set.
        /// </summary>
        public ItemBase() {}
        #endregion ctors
        #region Properties
        public int Id {
            get {
                return _id;
            } set {
                _id = value;
            }
        }

        public string Name {
            get {
                return _name;
            } set {
                _name = value;
            }
        }

        public int Count {
            get {
                return _count;
            } set {
                _count = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// For example, id 5, name "Axe" and count 2 give "[ Id : 5; Name : Axe; Count : 2]".
        /// </summary>
        public override string ToString() {
            return string.Format("[ Id : {0}; Name : {1}; Count : {2}]",Id, Name, Count);
        }
    }




    [Serializable]
    public class DropItem : ItemBase {

        #region SERIALIZED FIELDS
        /// <summary>
        /// Stored exactly as given, with no range check; the id, name and count are serialized by
        /// ItemBase.
        /// </summary>
        [SerializeField] private float _rate;
        #endregion
        #region ctors
        public DropItem (int id, string name, int count, float rate) : base(id, name, count) {
            Rate = rate;
        }

        public DropItem(ItemBase copy, float rate) : base(copy) {
            Rate = rate;
        }

        #endregion ctors
        #region Properties
        public float Rate {
            get {
                return _rate;
            } set {
                _rate = value;
            }
        }
        #endregion Properties
    }


    // Рекорд айтема в инвентаре
    [Serializable]
    public class ItemRecord : ItemBase, System.Collections.Generic.IEqualityComparer<ItemRecord> {

        #region RECORD FIELDS
        /// <summary>
        /// These fields have no [SerializeField], so Unity's serializer skips them; they are set
        /// only in code or through ComplexId.
        /// </summary>
        private int? _handlerId;
        private int? _slotId;
        #endregion RECORD FIELDS
        #region SERIALIZED FIELS
        [SerializeField] private int _slotLimit;
        [SerializeField] private int _durability;
        #endregion
        #region ctors

        /// <summary>
        /// Leaves handler and slot null and the durability and _slotLimit at 0. The SlotLimit
        /// getter later computes the limit from Id.
        /// </summary>
        [System.Obsolete("Need for database. Dont use this pls.")]
        public ItemRecord() {}

        /// <summary>
        /// The limit is read through SlotLimit, so copying a source whose limit is zero gives the
        /// copy the type-based limit instead of 0.
        /// </summary>
        public ItemRecord(ItemRecord copy) : base(copy) {
            _handlerId = copy.HandlerId;
            _slotId = copy.SlotId;
            _slotLimit = copy.SlotLimit;
            _durability = copy.Durability;
        }

        public ItemRecord(ItemBase copy, int? handlerId, int? slotId, int slotLimit = 0, int durability = 0) : base(copy) {
            _handlerId = handlerId;
            _slotId = slotId;
            _slotLimit = slotLimit;
            _durability = durability;
        }

        /// <summary>
        /// Handler and slot default to null, which makes ComplexId "_" until they are assigned.
        /// </summary>
        public ItemRecord (int id, string name, int count, int? handlerId = null, int? slotId = null, int durability = 0) : base(id, name, count) {
            _slotLimit = InitializeStackCount();

            HandlerId = handlerId;
            SlotId = slotId;
            Durability = durability;
        }

        /// <summary>
        /// Armour and weapons never stack (limit 1); every other type that GameConveter.ToItemType
        /// returns for Id stacks to 30. Because it reads Id, call it only after Id is set.
        /// </summary>
        public int InitializeStackCount() {
            switch (GameConveter.ToItemType(Id)) {
                case ItemTypes.Armour:  return 1;
                case ItemTypes.Weapon:  return 1;
                default: return 30;
            }
        }

        #endregion ctors
        #region Properties

        /// <summary>
        /// HandlerId 3 and SlotId 7 give "3_7". The setter splits on '_' and parses both halves
        /// back. A null id leaves its half empty, for example "_7", and an empty half reads back
        /// as null.
        /// </summary>
        [Patterns.Portable.SQLiteDatabase.PrimaryKey]
        public string ComplexId {

            get {
                return HandlerId.ToString() + '_' + SlotId;
            }

            set {
                var halves = value.Split('_');
                HandlerId = halves[0] == string.Empty ? null : int.Parse(halves[0]);
                SlotId = halves[1] == string.Empty ? null : int.Parse(halves[1]);
            }
        }

        public int? HandlerId {
            get {
                return _handlerId;
            } set {
                _handlerId = value;
            }
        }

        public int? SlotId {
            get {
                return _slotId;
            } set {
                _slotId = value;
            }
        }

        /// <summary>
        /// Zero means not yet set. The getter replaces it with the type-based limit and stores that
        /// value, so a record built by the parameterless constructor reports 1 or 30 on its first
        /// read.
        /// </summary>
        public int SlotLimit {
            get {
                if (_slotLimit == 0) {
                    _slotLimit = InitializeStackCount();
                }
                return _slotLimit;
            } set {
                _slotLimit = value;
            }
        }

        public int Durability {
            get {
                return _durability;
            } set {
                _durability = value;
            }
        }

        #endregion Properties

        /// <summary>
        /// Static form of Copy; both forms return a new record made by the copy constructor.
        /// </summary>
        public static ItemRecord Copy(ItemRecord copy) {
            return copy.Copy();
        }

        public ItemRecord Copy() {
            return new ItemRecord(this);
        }

        [Obsolete ("It works only if there is different PrimaryKey")]
        public bool Equals(ItemRecord other) {
            if (other == null) {
                return false;
            }

            return other.ComplexId == ComplexId;
        }

        public override string ToString() {
            return base.ToString() + string.Format("\t[SlotId : {0}; HandlerId : {1}]", SlotId, HandlerId);
        }

        /// <summary>
        /// Equality compares ComplexId, so two records in the same handler and slot count as
        /// equal whatever item they hold.
        /// </summary>
        public override bool Equals(object obj) {
            ItemRecord other = obj as ItemRecord;
            if (other == null) {
                return false;
            }

            return other.ComplexId == ComplexId;
        }

        /// <summary>
        /// The hash derives from HandlerId and SlotId, which can be set. Changing either while the
        /// record sits in a hash-based collection changes its hash, and the collection then fails
        /// to find it.
        /// </summary>
        public override int GetHashCode() {
            return ComplexId.GetHashCode();
        }

        /// <summary>
        /// IEqualityComparer form, using the same ComplexId rule as the overrides.
        /// </summary>
        public bool Equals(ItemRecord x, ItemRecord y) {
            return x.ComplexId == y.ComplexId;
        }

        public int GetHashCode(ItemRecord obj) {
            return obj.ComplexId.GetHashCode();
        }
    }

}
