/*
 * Singleton that owns one PlayerLevelStatistic built with a reference back to it, plus a session
 * id.
 */
using Patterns.Portable.Singletons;
using System;
using UnityEngine;
namespace Game.Statistic
{
    public class GameStatisticManager : Singleton<GameStatisticManager>
    {
        private readonly PlayerLevelStatistic _playerLevel;
        private int _sessionId = -1;

        public GameStatisticManager()
        {
            _playerLevel = new PlayerLevelStatistic(this);
        }

        public PlayerLevelStatistic PlayerLevel => _playerLevel;

        public int SessionId
        {
            get
            {
                // A value of -1 marks an unset id; the first read draws a random int and keeps it
                // until the id is set.
                if (_sessionId == -1) _sessionId = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
                return _sessionId;
            }
            set { _sessionId = value; }
        }
    }
}
