/*
 * Holds one saved craft, keyed by a workbench instance id, as a database row with its start and
 * end times, recipe id and multiplier. Remaining time, progress and panel state are computed on
 * each read from those times and the current clock, so they stay right after a reload. The
 * recipe's pivots and materials are looked up again from the balance database on every access. An
 * instance id of -1 means the object holds no craft.
 */
using System;

using Game.DataBase;
using Game.DataBase.Classes;
using Game.UI.Craft;

using Patterns.Portable.SQLiteDatabase;

using Systems.TimeManager;

namespace Game.Craft
{
    [System.Serializable]
    public class CraftingData
    {
        public DateTime _startTime;
        public DateTime _endTime;
        public int _pivotRecepieId;
        public float _singleCraftTime;
        public int _multiplier;

        /// <summary>
        /// -1 is the no-craft value read by IsInitialized and set by Clear.
        /// </summary>
        private int _instanceId = -1;

        /// <summary>
        /// The per-item time is folded into EndTime, start + singleCraftTime × multiplier, and not
        /// stored in SingleCraftTime.
        /// </summary>
        public CraftingData(int instanceId, int recepieId, float singleCraftTime, int multiplier, DateTime currenTime)
        {
            InstanceId = instanceId;
            PivotRecepieId = recepieId;
            Multiplier = multiplier;

            StartTime = currenTime;
            EndTime = currenTime.AddSeconds(singleCraftTime * multiplier);
        }

        /// <summary>
        /// Leaves the instance id at -1 until the database layer fills the fields.
        /// </summary>
        public CraftingData()
        {
        }

        /// <summary>
        /// One row per instance id, so each workbench holds at most one craft.
        /// </summary>
        [PrimaryKey]
        public int InstanceId
        {
            get
            {
                return _instanceId;
            }
            set
            {
                _instanceId = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }

        public int PivotRecepieId
        {
            get
            {
                return _pivotRecepieId;
            }
            set
            {
                _pivotRecepieId = value;
            }
        }

        public float SingleCraftTime
        {
            get
            {
                return _singleCraftTime;
            }
            set
            {
                _singleCraftTime = value;
            }
        }

        public int Multiplier
        {
            get
            {
                return _multiplier;
            }
            set
            {
                _multiplier = value;
            }
        }

        [Ignore]
        public TimeSpan TotalTime
        {
            get
            {
                return EndTime - StartTime;
            }
        }

        [Ignore]
        public TimeSpan CurrentTime
        {
            get
            {
                // Remaining time, which becomes negative once the end time has passed.
                return EndTime - TimeManager.CurrentDateTime;
            }
        }

        [Ignore]
        public float Progress
        {
            get
            {
                // Elapsed over total: with 90 s total and 30 s remaining, (90 - 30) / 90 ≈ 0.67.
                // Once the end has passed it exceeds 1.
                return (float)((TotalTime - CurrentTime).TotalSeconds / TotalTime.TotalSeconds);
            }
        }

        [Ignore]
        public CraftPivot[] CraftingPivots
        {
            get
            {
                // Queried from the balance database on each read, so callers should keep the array
                // when they use it more than once.
                return DataBaseManager.BalanceDataBase.GetRecords((CraftPivot piv) => piv.RecepieId == PivotRecepieId);
            }
        }

        [Ignore]
        public CraftRecord[] Records
        {
            get
            {
                return DataBaseManager.BalanceDataBase.GetRecords((CraftRecord rec) => rec.RecepieId == PivotRecepieId);
            }
        }

        [Ignore]
        public CraftPanelUIController.CraftStates CraftState
        {
            get
            {
                if (Progress < 1)
                {
                    return CraftPanelUIController.CraftStates.Progress;
                }

                return CraftPanelUIController.CraftStates.Take;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return InstanceId != -1;
            }
        }

        public void Clear()
        {
            // Only the key is reset, which is enough for IsInitialized to report false.
            InstanceId = -1;
        }

        public override string ToString()
        {
            return string.Format("StartTime: {0} ; EndTime: {1}; IsInitialized:{2} ; CraftingPivots.Lenght: {3}", StartTime, EndTime, IsInitialized, CraftingPivots == null ? 0 : CraftingPivots.Length);
        }
    }
}
