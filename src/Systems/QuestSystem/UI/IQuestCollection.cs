using System.Collections.Generic;

namespace Systems.QuestSystem.UI
{
	/// <summary>
	/// Quests shown under one tab of the quest window.
	/// </summary>
	public interface IQuestCollection
	{
		List<QuestUnit> GetCollection();
	}
}
