using System.Collections.Generic;

namespace Systems.QuestSystem.UI
{
	public sealed class CompletedQuestCollection : IQuestCollection
	{
		private QuestTracker _tracker;

		public CompletedQuestCollection(QuestTracker tracker)
		{
			_tracker = tracker;
		}

		/// <summary>
		/// The tracker's completed quests that it still knows, as a new list.
		/// </summary>
		public List<QuestUnit> GetCollection()
		{
			var quests = new List<QuestUnit>();
			foreach (var id in _tracker.CompletedQuests)
			{
				var quest = _tracker.GetQuest(id);
				if (quest != null)
					quests.Add(quest);
			}

			return quests;
		}
	}
}
