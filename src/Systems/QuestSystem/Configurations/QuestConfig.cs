/*
 * Plain data shapes read from JSON: a quest with its ID, repeat flag, conditions, rewards and
 * string maps, and a quest-giver entry that pairs a quest ID with named trigger flags.
 */
using System.Collections.Generic;

namespace Systems.QuestSystem.Configurations
{
    public class QuestConfig
    {
        public int ID;
        public bool IsRepeatable;

        public List<QuestCondition> Conditions;
        public List<Rewards.RewardItem> Rewards = new List<Rewards.RewardItem>();

        public Dictionary<string, string> AdditionalData = new Dictionary<string, string> 
        {
            { "key", "value" }
        };

        public Dictionary<string, string> LocalizationKeys = new Dictionary<string, string>
        { 
            { "TITLE", "NAME" }
        };
    }

    public class QuestGiverConfig
    {
        public int QuestID;
        public Dictionary<string, bool> Triggers;
    }
}
