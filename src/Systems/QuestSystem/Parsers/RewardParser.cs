/*
 * Turns a reward type name and a raw value into a RewardItem built by the Zenject container, so
 * each reward also receives its injected dependencies. Coins, Exp and Quest values are converted
 * to int with Convert.ToInt32 first, while Item values are passed through unchanged. In every case
 * the value goes in as an extra constructor argument. An unknown type logs an error and returns
 * null, which callers must handle.
 */
using Systems.QuestSystem.Rewards;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.Parsers
{
	public class RewardParser
	{
		private DiContainer _container;

		public RewardParser(DiContainer container)
		{
			_container = container;
		}

		public RewardItem GetReward(string rewardType, object value)
		{
			switch (rewardType)
			{
				case "Coins":
					return GetCoinsReward(value);

				case "Exp":
					return GetExpReward(value);

				case "Item":
					return GetItemReward(value);

				case "Quest":
					return GetQuestReward(value);

				default:
					Debug.LogErrorFormat("Incorrect reward type {0}!", rewardType);
					return null;
			}
		}

		private RewardItem GetCoinsReward(object value)
		{
			var convertedVal = System.Convert.ToInt32(value);
			var reward = _container.Instantiate<CoinsReward>(new object[] {convertedVal});
			return reward;
		}

		private RewardItem GetExpReward(object value)
		{
			var convertedVal = System.Convert.ToInt32(value);
			var reward = _container.Instantiate<ExpReward>(new object[] {convertedVal});
			return reward;
		}

		private RewardItem GetItemReward(object value)
		{
			var convertedVal = value;
			var reward = _container.Instantiate<ItemReward>(new object[] {convertedVal});
			return reward;
		}

		private RewardItem GetQuestReward(object value)
		{
			var convertedVal = System.Convert.ToInt32(value);
			var reward = _container.Instantiate<QuestReward>(new object[] {convertedVal});
			return reward;
		}
	}
}
