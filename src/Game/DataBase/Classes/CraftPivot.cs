/*
 * One balance row for a crafted result, holding its recipe id and level, the required player
 * level, the result item id and count, the needed workbench type and a stars price. Values are
 * bytes, so each lies in 0 to 255, except StarsPrice, which defaults to 100. CraftManager and
 * CraftingData find these rows by RecepieId, multiply ResultCount by the craft multiplier on take,
 * and CanCraft reads PlayerLevel and WorkbenchType.
 */
using Patterns.Portable.SQLiteDatabase;

using UnityEngine;

namespace Game.DataBase.Classes
{
    [System.Serializable]
    public class CraftPivot
    {
        [SerializeField]
        protected byte _recepieId;
        [SerializeField]
        protected byte _recepieLevel;
        [SerializeField]
        protected byte _playerLevel;
        [SerializeField]
        protected byte _resultId;
        [SerializeField]
        protected byte _resultCount;
        [SerializeField]
        protected byte _workbenchType;
        [SerializeField]
        protected int _starsPrice = 100;
        [SerializeField]
        protected string _resultMeshName;

        public CraftPivot(byte recepieId, byte level, byte playerLevel, byte resultId, byte resultCount, byte wbType, int starPrice = 100)
        {
            _recepieId = recepieId;
            _recepieLevel = level;
            _playerLevel = playerLevel;
            _resultId = resultId;
            _resultCount = resultCount;
            _workbenchType = wbType;
            _starsPrice = starPrice;
        }

        /// <summary>
        /// Leaves every field at its default, so StarsPrice starts at 100.
        /// </summary>
        public CraftPivot()
        {
        }

        [PrimaryKey]
        public byte RecepieId
        {
            get
            {
                return _recepieId;
            }
            set
            {
                _recepieId = value;
            }
        }

        public byte RecepieLevel
        {
            get
            {
                return _recepieLevel;
            }
            set
            {
                _recepieLevel = value;
            }
        }

        /// <summary>
        /// CanCraft refuses a recipe whose value is above the player's truncated level.
        /// </summary>
        public byte PlayerLevel
        {
            get
            {
                return _playerLevel;
            }
            set
            {
                _playerLevel = value;
            }
        }

        public byte ResultId
        {
            get
            {
                return _resultId;
            }
            set
            {
                _resultId = value;
            }
        }

        /// <summary>
        /// Multiplied by the craft multiplier when taken: 2 per craft at multiplier 3 yields 6.
        /// </summary>
        public byte ResultCount
        {
            get
            {
                return _resultCount;
            }
            set
            {
                _resultCount = value;
            }
        }

        /// <summary>
        /// 0 means no workbench is needed; any other value must match the active workbench's first
        /// balance type.
        /// </summary>
        public byte WorkbenchType
        {
            get
            {
                return _workbenchType;
            }
            set
            {
                _workbenchType = value;
            }
        }

        public int StarsPrice
        {
            get
            {
                return _starsPrice;
            }
            set
            {
                _starsPrice = value;
            }
        }

        public override string ToString()
        {
            return string.Format("RecepieId:{0} ; Level:{1}; PlayerLevel:{2} ; Result:{3}-{4}; WbType:{5}; StarsPrice:{6}", RecepieId, RecepieLevel, PlayerLevel, ResultId, ResultCount, WorkbenchType, StarsPrice);
        }
    }
}
