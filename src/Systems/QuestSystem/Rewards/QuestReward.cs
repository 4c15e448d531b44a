/*
 * A reward whose value is a quest ID. Applying it looks that quest up in the tracker and hands it
 * to the game manager as an active quest.
 */
using Game.Character;
using SQLite;
using Systems.QuestSystem.Data;
using Game.Tips;
using Plugins.SmartLocalization;
using Zenject;

namespace Systems.QuestSystem.Rewards
{
	public class QuestReward : RewardItem
	{
		/// <summary>
		/// Both fields are set only by Zenject injection, so ApplyReward needs them injected before
		/// it runs.
		/// </summary>
		[Inject]
		QuestGameManager _gameManager;
		[Inject]
		QuestTracker _tracker;

		const string LOCALIZATION_KEY = "Rewards.Quest";

		public QuestReward(int value)
		{
			_value = value;
			RewardType = "Quest";
		}

		public override string GetInfo()
		{
			// This reward has no info text, so callers get null rather than a string.
			return null;
		}

		public override void ApplyReward()
		{
			base.ApplyReward();
			var quest = _tracker.GetQuest((int)_value);
			// An ID with no matching quest adds nothing, but the reward is still marked as
			// applied.
			if (quest != null)
				_gameManager.AddQuest(quest);

			IsRewardApplied = true;
		}

	}
}
