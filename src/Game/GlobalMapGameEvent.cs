/*
 * Global map event that stays in condition until IsDemoted is set. IsDemoted exists only as the
 * presence of a PlayerPrefs key; the stored value is never read.
 */
using UnityEngine;
using Game;

namespace Game
{
    public class GlobalMapGameEvent : SimpleGameEvent
    {
        public const string GLOBAL_MAP_KEY = "GLOBAL_MAP_KEY";

        public GameObject[] prefabs;
        public Transform[] locations;

        public bool IsDemoted
        {
            get
            {
                return PlayerPrefs.HasKey(GLOBAL_MAP_KEY);
            }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetString(GLOBAL_MAP_KEY, string.Empty);
                }
                else
                {
                    PlayerPrefs.DeleteKey(GLOBAL_MAP_KEY);
                }
            }
        }

        public override bool InCondition()
        {
            return !IsDemoted;
        }
    }
}
