/*
 * Copies a quest config into a new QuestUnit with separate dictionaries and lists, so progress
 * that observers later write into the quest's condition data never changes the shared config. Null
 * collections in the config become empty ones. Rewards pass through the injected RewardParser,
 * which turns each entry's type and value into a typed reward.
 */
using System.Collections.Generic;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Parsers;
using Systems.QuestSystem.Rewards;

namespace Systems.QuestSystem.Builders
{
	/// <summary>
	/// Turns a quest config into a QuestUnit with its own copies of the conditions and with typed
	/// rewards made by the RewardParser from each config reward's type and value.
	/// </summary>
	public class QuestBuilder
	{
		private RewardParser _rewardParser;

		public QuestBuilder(RewardParser rewardParser)
		{
			_rewardParser = rewardParser;
		}

		public QuestUnit GetQuest(QuestConfig config)
		{
			var quest = new QuestUnit
			{
				ID = config.ID,
				IsRepeatable = config.IsRepeatable,
				AdditionalData = config.AdditionalData != null
					? new Dictionary<string, string>(config.AdditionalData)
					: new Dictionary<string, string>(),
				LocalizationKeys = config.LocalizationKeys != null
					? new Dictionary<string, string>(config.LocalizationKeys)
					: new Dictionary<string, string>()
			};

			if (config.Conditions != null)
			{
				foreach (var condition in config.Conditions)
				{
					// Conditions already exists from the QuestUnit constructor, so entries go
					// straight into it.
					quest.Conditions.Add(new QuestCondition
					{
						QuestAction = condition.QuestAction,
						ObjectIDs = condition.ObjectIDs != null ? new List<int>(condition.ObjectIDs) : new List<int>(),
						AdditionalData = condition.AdditionalData != null
							? new Dictionary<string, string>(condition.AdditionalData)
							: new Dictionary<string, string>()
					});
				}
			}

			quest.Rewards = new List<RewardItem>();
			if (config.Rewards != null)
			{
				foreach (var item in config.Rewards)
				{
					if (item == null)
						continue;
					// Null entries and null parser results are both skipped, so the quest can hold
					// fewer rewards than the config lists.
					var reward = _rewardParser.GetReward(item.RewardType, item.GetValue());
					if (reward != null)
						quest.Rewards.Add(reward);
				}
			}

			return quest;
		}
	}
}
