/*
 * Base class for quest rewards. It holds a value of any type, serialized by Json.NET through the
 * protected property, along with a type string and an applied flag. Subclasses override the info,
 * sprite and ApplyReward members.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Systems.QuestSystem.Rewards
{
    public class RewardItem
    {
        [JsonProperty]
        protected object _value { get; set; }

        public bool IsRewardApplied { get;protected set; }

        public string RewardType;


		public virtual string GetInfo ()
		{
			return "dummy info";
		}

		public virtual object GetValue ()
		{
			return _value;
		}

		public virtual string GetSprite()
		{
            return string.Empty;
		}

        /// <summary>
        /// Does nothing here; subclasses call it first and then set IsRewardApplied themselves.
        /// </summary>
        public virtual void ApplyReward()
		{

		}
    }
}
