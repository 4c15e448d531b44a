using System;
using System.Collections.ObjectModel;

namespace Systems.QuestSystem.Data
{
	/// <summary>
	/// Source of the quest and quest giver configurations.
	/// </summary>
	public interface IDataService
	{
		void Load(ref ReadOnlyCollection<Configurations.QuestConfig> configurationList,
			ref ReadOnlyCollection<Configurations.QuestGiverConfig> questGivers, Action completeCallback);
	}
}
