/*
 * Gives a quest automatically once every trigger matches, where each trigger names an event and
 * whether the EventAggregator must or must not have received it. CheckTriggers stops at the first
 * mismatch and skips quests the tracker marks complete. Otherwise it asks QuestGameManager to add
 * the tracker's quest, and the manager rejects quests it already tracks.
 */
using System.Collections.Generic;
using Systems.QuestSystem.Events;
using UnityEngine;
using Zenject;


namespace Systems.QuestSystem.QuestGivers
{
	public class AutoQuestGiver : IQuestGiver
	{
		private Dictionary<string, bool> _triggers;

		[Inject] private EventAggregator _eventAggregator;
		[Inject] private QuestGameManager _gameManager;
		[Inject] private QuestTracker _tracker;

		public AutoQuestGiver(int questID, Dictionary<string, bool> triggers)
		{
			QuestID = questID;
			_triggers = triggers;
		}

		public int QuestID { get; set; }

		public Dictionary<string, bool> Triggers
		{
			get { return _triggers; }
		}

		public void CheckTriggers()
		{
			// An empty trigger map passes straight through to the completion check.
			foreach (var t in _triggers)
			{
				Debug.Log(" TRIGGER = " + t.Key);
				var val = _eventAggregator.IsEventRecived(t.Key);
				if (val != t.Value)
				{
					return;
				}
			}

			if (_tracker.IsComplete(QuestID))
			{
				return;
			}

			_gameManager.AddQuest(_tracker.GetQuest(QuestID));
		}
	}
}
