/*
 * Saves and restores quest progress under the QUEST_OBSERVER key in DataBasePrefs, combining
 * QuestTracker's completed-quest set with QuestGameManager's active quests. The constructor loads
 * at once, and SaveController events drive later loads and saves. On load, each saved quest is
 * matched to the tracker's quest by ID and given its saved state. It is re-added to the manager
 * unless its reward was already applied, then receives copies of the saved quest and condition
 * data. Completed IDs are handed back to the tracker last.
 */
using System.Collections.Generic;
using static Patterns.Portable.Extensions.ArraysExtensions;
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using Newtonsoft.Json;
using Systems.QuestSystem.Configurations;

namespace Systems.QuestSystem.Observers.SaveObs
{
	public class QuestObserver : AbstractObserver
	{
		private QuestTracker _tracker;
		private QuestGameManager _questManager;
		private QuestSnapshot _snapshot;

		public QuestObserver(QuestTracker tracker, QuestGameManager questManager)
		{
			_tracker = tracker;
			_questManager = questManager;

			OnLoadHandler(SaveController.GlobalSaveId);
		}

		protected override string SAVE_KEY
		{
			get { return "QUEST_OBSERVER"; }
		}

		protected override void OnLoadHandler(int Id)
		{
			if (SaveController.IsNewGame)
			{
				return;
			}

			var loadString = DataBasePrefs.GetKey<string>(SAVE_KEY);

			if (string.IsNullOrEmpty(loadString))
			{
				return;
			}

			_snapshot = JsonConvert.DeserializeObject<QuestSnapshot>(loadString);
			ApplySnapshot();
		}

		protected override void OnSaveHandler(int saveID)
		{
			_snapshot = new QuestSnapshot(_tracker, _questManager);
			DataBasePrefs.WriteKey<string>(SAVE_KEY, _snapshot.GetData());
		}

		protected override void ApplySnapshot()
		{
			if (_snapshot == null)
			{
				return;
			}

			if (!_snapshot.Quests.IsNullOrEmpty())
			{
				foreach (var quest in _snapshot.Quests)
				{
					var trackerQuest = _tracker.GetQuest(quest.ID);
					// QuestSnapshot adds each quest and its state together, so this lookup expects
					// an entry for every saved quest ID.
					trackerQuest.SetState(_snapshot.QuestStates[trackerQuest.ID]);
					if (trackerQuest.State != QuestState.RewardApplied)
						_questManager.AddQuest(trackerQuest);

					// Copied after the quest's observers wrote their initial progress, so the saved
					// progress is what stays.
					trackerQuest.AdditionalData = new Dictionary<string, string>(quest.AdditionalData);
					// Conditions are copied by index, so the saved quest must list its conditions
					// in the same order as the tracker's quest and have at least as many.
					for (var i = 0; i < trackerQuest.Conditions.Count; i++)
					{
						trackerQuest.Conditions[i].AdditionalData =
							new Dictionary<string, string>(quest.Conditions[i].AdditionalData);
					}
				}
			}

			if (_snapshot.CompletedQuests != null)
				foreach (var val in _snapshot.CompletedQuests)
				{
					_tracker.AddQuestToComplete(val);
				}
		}
	}
}
