/*
 * Serializable record of quest progress: the tracker's completed IDs plus every active quest, each
 * paired with its state by ID. Completed quests that are not already active are added too, using
 * the tracker's copy. Active quests are collected first, and the Contains check keeps a quest from
 * being listed twice.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Systems.QuestSystem.Configurations;

namespace Systems.QuestSystem.Observers.SaveObs
{
	public class QuestSnapshot : AbstractSnapshot
	{
		//Tracker
		public HashSet<int> CompletedQuests;

		//QuestManagaer
		public List<QuestConfig> Quests;
		public Dictionary<int, QuestState> QuestStates;

		[JsonConstructor]
		public QuestSnapshot()
		{
		}

		public QuestSnapshot(QuestTracker tracker, QuestGameManager questManager)
		{
			CompletedQuests = new HashSet<int>(tracker.CompletedQuests);
			Quests = new List<QuestConfig>();
			QuestStates = new Dictionary<int, QuestState>();
			foreach (var q in questManager.ActiveQuests)
			{
				Quests.Add(q);
				// Dictionary.Add throws on a repeated key, so active quests must have distinct
				// IDs.
				QuestStates.Add(q.ID, q.State);
			}

			foreach (var completedID in tracker.CompletedQuests)
			{
				var quest = tracker.GetQuest(completedID);
				if (!Quests.Contains(quest))
				{
					Quests.Add(quest);
					QuestStates.Add(quest.ID, quest.State);
				}
			}
		}

		public override string GetData()
		{
			return JsonConvert.SerializeObject(this);
		}
	}
}
