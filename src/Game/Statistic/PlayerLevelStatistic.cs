/*
 * Records each experience gain as a row in the game database and derives experience-per-second
 * rates from those rows. The constructor carries forward the cumulative play time stored in the
 * last row of an earlier session, so CurrentSessionTime keeps growing across sessions. Every
 * OnExperienceDelta event then writes a row stamped with that cumulative time. The averaging
 * methods read the table back and divide summed deltas either by the span between a level's or
 * session's first and last rows, or by a fixed trailing window.
 */
using System.Linq;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.Singletons;
using UnityEngine;

namespace Game.Statistic
{
    public class PlayerLevelStatistic
    {
        /// <summary>
        /// One stored experience event: Time is cumulative play time across sessions, while
        /// SessionTime is Time.time within the session that wrote the row.
        /// </summary>
        public class LevelStatisticData
        { 
            public LevelStatisticData(){ }
            public LevelStatisticData(int sessionId, int level, float experienceDelta, float sessionTime, float time)
            {
                SessionId = sessionId;
                Level = level;
                ExperienceDelta = experienceDelta;
                SessionTime = sessionTime;
                Time = time;
            }

            public int SessionId { get; private set; }

            public int Level { get; private set; }

            public float ExperienceDelta { get; private set; }

            public float SessionTime { get; private set; }

            public float Time { get; private set; }

            public override string ToString()
            {
                return string.Format("[SessionId {0}, Level {1}, ExperienceDelta {2}, SessionTime {3}, Time {4}]",
                    SessionId, Level, ExperienceDelta, SessionTime, Time);
            }
        }

        private float _lastSessionTime;

        public PlayerLevelStatistic(GameStatisticManager entity)
        {
            // Takes the last row the table yields; its Time is the cumulative total that a new
            // session continues from.
            LevelStatisticData lastSessionData =
                DataBaseManager.GameDataBase.Table<LevelStatisticData>().LastOrDefault();

            // When there is no row, or the last row belongs to the current session, the offset
            // stays zero and Time.time alone counts.
            if (lastSessionData != null && entity.SessionId != lastSessionData.SessionId)
            {
                _lastSessionTime = lastSessionData.Time;
            }

            Game.Character.PlayerLevelManager.OnExperienceDelta += ListenExperienceDelta;
        }

        public float LastSessionTime
        {
            get { return _lastSessionTime; }
        }

        public float CurrentSessionTime
        {
            // Example: an earlier session left a total of 300 s and 40 s have passed now, giving
            // 340.
            get { return LastSessionTime + Time.time; }
        }

        ~PlayerLevelStatistic()
        {
            Game.Character.PlayerLevelManager.OnExperienceDelta -= ListenExperienceDelta;
        }

        private void ListenExperienceDelta(float delta)
        {
            // Level is cast to int, and both times go through Round with a 0.01 step before the
            // row is written.
            DataBaseManager.GameDataBase.WriteSingle(new LevelStatisticData(
                Singleton<GameStatisticManager>.Instance.SessionId,
                (int)SingletonMono<Game.Character.PlayerLevelManager>.Instance.Level,
                delta,
                Patterns.Base.Round(Time.time, 0.01f),
                Patterns.Base.Round(CurrentSessionTime, 0.01f)));
        }

        public float AverageLevelExperience(int level)
        {
            LevelStatisticData[] allRecords = DataBaseManager.GameDataBase.Table<LevelStatisticData>()
                .Where(x => x.Level == level)
                .ToArray();

            // Fewer than two rows cannot form a time span, so zero is returned instead of a rate.
            if (allRecords.Length < 2)
            {
                return 0;
            }

            float minTime = allRecords.Min(x => x.Time);
            float maxTime = allRecords.Max(x => x.Time);
            float deltas = allRecords.Sum(x => x.ExperienceDelta);

            // Rows with the same Time make the span zero, so zero is returned as for a single row.
            if (maxTime - minTime <= 0)
            {
                return 0;
            }

            // Example: deltas 10, 20 and 30 at Time 100, 110 and 130 give 60 / 30 = 2 per second.
            return Patterns.Base.Round(deltas / (maxTime - minTime), 0.01f);
        }

        public float AverageTimeExperience(float period = 60)
        {
            LevelStatisticData[] allRecords = DataBaseManager.GameDataBase.Table<LevelStatisticData>()
                .Where(x => x.Time + period > CurrentSessionTime)
                .ToArray();

            float deltas = allRecords.Sum(x => x.ExperienceDelta);
            // Divides by the full window, not by the span the rows cover, so no rows give zero and
            // a lone delta of 30 in 60 s gives 0.5.
            return Patterns.Base.Round(deltas / period, 0.01f);
        }

        public float AverageSessionExperience()
        {
            LevelStatisticData[] allRecords = DataBaseManager.GameDataBase.Table<LevelStatisticData>()
                .Where(x => x.SessionId == Singleton<GameStatisticManager>.Instance.SessionId)
                .ToArray();

            // NaN here marks a session with no rows, unlike the zero returned for a zero span.
            if (allRecords.Length == 0)
            {
                return float.NaN;
            }

            float minTime = allRecords.Min(x => x.Time);
            float maxTime = allRecords.Max(x => x.Time);
            float deltas = allRecords.Sum(x => x.ExperienceDelta);

            // A single row, or rows with the same Time, make the span zero, so zero is returned
            // as AverageLevelExperience does.
            if (maxTime - minTime <= 0)
            {
                return 0;
            }

            return Patterns.Base.Round(deltas / (maxTime - minTime), 0.01f);
        }
    }
}
