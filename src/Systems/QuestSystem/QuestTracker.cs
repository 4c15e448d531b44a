/*
 * Builds one QuestUnit per quest config and one AutoQuestGiver per giver config when injected, and
 * indexes the givers under each of their trigger keys. Each event name received from the event
 * signal is looked up in that index, and every giver listed under it re-checks its triggers. The
 * tracker also keeps the set of completed quest IDs, fed by QuestGameManager.OnQuestRemoved.
 * _listening stops OnEnable from subscribing a second time after Construct has already done so,
 * and OnDisable drops both subscriptions.
 */
using Zenject;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Data;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Builders;
using Systems.QuestSystem.QuestGivers;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Rewards;
using Game.DataBase.Classes;
using Game.DataBase;
using Game.Character;
using Systems.QuestSystem.Zenject.Signals;

namespace Systems.QuestSystem
{
	/// <summary>
	/// Receives configurations for all quests, builds them,
	/// and subscribes to the events that check quest givers' triggers.
	/// </summary> 
	public class QuestTracker : MonoBehaviour
	{
		[Inject]
		private DiContainer _container;
		[Inject]
		private QuestGameManager _gameManager;
		[Inject]
		private EventAggregator _eventAggregator;
		[Inject]
		private EventAggregatorSignal _eventSignal;
		[Inject]
		private QuestDataController _dataController;
		[Inject]
		private QuestBuilder _builder;

		/// <summary>
		/// A giver with N trigger keys appears in N lists, and a key shared by several givers lists
		/// all of them.
		/// </summary>
		private Dictionary<string, List<IQuestGiver>> _trackedQuestGivers = new Dictionary<string, List<IQuestGiver>>();

		private List<QuestUnit> _quests = new List<QuestUnit>();
		private List<IQuestGiver> _givers = new List<IQuestGiver>();
		private bool _listening;

		/// <summary>
		/// A set, so completing the same quest ID twice leaves one entry.
		/// </summary>
		private HashSet<int> _completedQuests = new HashSet<int>();

		public IEnumerable<int> CompletedQuests { get { return _completedQuests; } }

		/// <summary>
		/// Runs once on injection; it reads the configs already present in the data controller and
		/// does not wait for OnConfigsLoaded.
		/// </summary>
		[Inject]
		private void Construct()
		{
			_eventSignal.Listen(OnRecieveEvent);

			PrepareConfigData();
			QuestGameManager.OnQuestRemoved += OnQuestRemoveHandler;
			_listening = true;
		}

		private void OnEnable()
		{
			// While injection has not happened yet, subscribing is left to Construct. After a
			// disable and re-enable, this restores both subscriptions.
			if (_eventSignal == null || _listening)
				return;
			_eventSignal.Listen(OnRecieveEvent);
			QuestGameManager.OnQuestRemoved += OnQuestRemoveHandler;
			_listening = true;
		}

		/// <summary>
		/// Unsubscribes unconditionally and clears the flag, so the next OnEnable subscribes again.
		/// </summary>
		private void OnDisable()
		{
			QuestGameManager.OnQuestRemoved -= OnQuestRemoveHandler;
			_eventSignal.Unlisten(OnRecieveEvent);
			_listening = false;
		}

		public void AddQuestToComplete(int questID)
		{
			if (!_completedQuests.Contains(questID))
				_completedQuests.Add(questID);
		}
		public void AddQuestToComplete(QuestUnit quest)
		{
			AddQuestToComplete(quest.ID);
		}

		public QuestUnit GetQuest(int id)
		{
			// Returns the first quest with that ID, or null when none matches.
			return _quests.Find(q => q.ID == id);
		}

		public IQuestGiver GetGiver(int questID)
		{
			// Returns the first giver for that quest ID, or null when none matches.
			return _givers.Find(g => g.QuestID == questID);
		}

		public bool IsComplete(int id)
		{
			return _completedQuests.Contains(id);
		}

		public bool IsComplete(QuestUnit quest)
		{
			return _completedQuests.Contains(quest.ID);
		}

		private void OnRecieveEvent(string eventName)
		{
			List<IQuestGiver> questGivers = null;
			// Event names that no giver's triggers mention are ignored.
			if (_trackedQuestGivers.TryGetValue(eventName, out questGivers))
				for (int i = 0; i < questGivers.Count; i++)
					questGivers[i].CheckTriggers();
		}

		/// <summary>
		/// Only non-repeatable quests are recorded as complete on removal; a repeatable one is built
		/// anew from its config, so it is given again without its old progress.
		/// </summary>
		private void OnQuestRemoveHandler(QuestUnit quest)
		{
			// For a repeatable quest, the stored instance is swapped for a freshly built one. If
			// the removed object is not found in the list, IndexOf gives -1 and the indexer
			// throws. First also throws if no config has the quest's ID.
			if (!quest.IsRepeatable)
				AddQuestToComplete(quest);
			else
				_quests[_quests.IndexOf(quest)] = _builder.GetQuest(_dataController.Configuration.First(c => c.ID == quest.ID));
		}

		private void PrepareConfigData()
		{
			QuestHelper.Log("QUEST TRACKER::ON CONFIGS LOADED");
			CreateQuests();
			CreateGivers();

			QuestHelper.Log("QUEST TRACKER::LOADED CNT:{0}", _quests.Count);
		}

		private void CreateQuests()
		{
			for (int i = 0; i < _dataController.Configuration.Count; i++)
			{
				QuestConfig config = _dataController.Configuration[i];
				QuestUnit questUnit = _builder.GetQuest(config);
				_quests.Add(questUnit);
			}
		}

		private void CreateGivers()
		{
			for (int i = 0; i < _dataController.QuestGivers.Count; i++)
			{
				QuestGiverConfig config = _dataController.QuestGivers[i];
				// Zenject passes the quest ID and trigger dictionary as extra constructor
				// arguments and injects the giver's other dependencies from the container.
				var giver = _container.Instantiate<AutoQuestGiver>(new object[] { config.QuestID, config.Triggers });

				foreach (KeyValuePair<string, bool> trigger in config.Triggers)
				{
					// The list for a key is created the first time any giver uses that key.
					if (_trackedQuestGivers.ContainsKey(trigger.Key))
						_trackedQuestGivers[trigger.Key].Add(giver);
					else
					{
						_trackedQuestGivers.Add(trigger.Key, new List<IQuestGiver>());
						_trackedQuestGivers[trigger.Key].Add(giver);
					}
				}
				_givers.Add(giver);
			}
		}
	}
}
