/*
 * Holds the list of active quests and moves each through the added, completed and rewarded states,
 * raising a static event for each change. Adding a quest resubscribes the manager to every active
 * quest's OnValuesUpdateUnit event. It also creates one named child observer per condition through
 * ObserverFactory, and removing the quest destroys those observers by the same name. When a quest
 * reports an update, the manager checks all of its conditions, completes the quest once every one
 * is done, and then raises OnQuestUpdate.
 */
using System;
using System.Collections.Generic;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Observers;
using Systems.QuestSystem.Observers.SaveObs;
using Systems.QuestSystem.Rewards;
using UnityEngine;
using Zenject;
using Patterns.SaveSystems;
using Systems.QuestSystem.Helpers;

namespace Systems.QuestSystem
{
	public class QuestGameManager : MonoBehaviour
	{
		public static event Action OnValuesChanged;
		public static event Action<QuestUnit> OnQuestAdded, OnQuestRemoved;
		public static event Action<QuestUnit> OnQuestComplete, OnQuestUpdate;


		[Inject] private ObserverFactory _observerFactory;

		/// <summary>
		/// ActiveQuests hands out this same list rather than a copy, so outside changes to it
		/// bypass the add and remove events.
		/// </summary>
		private List<QuestUnit> _activeQuests = new List<QuestUnit>();
		public List<QuestUnit> ActiveQuests { get { return _activeQuests; } }

		private void Awake()
		{
			Load();
		}

		public bool AddQuest(QuestUnit quest)
		{
			if (quest == null)
			{
				return false;
			}

			// A quest already in the list (by List.Contains) is rejected, so it is never
			// subscribed or observed twice.
			if (QuestOnTrack(quest))
			{
				return false;
			}

			QuestHelper.Log("Quest added!");
			_activeQuests.Add(quest);
			RaiseOnQuestAdded(quest);

			Save();

			return true;
		}

		public bool RemoveQuest(QuestUnit quest)
		{
			if (quest == null || !QuestOnTrack(quest))
			{
				return false;
			}

			QuestHelper.Log("Quest removed");
			// Unsubscribing here matters because the resubscribe in RaiseOnQuestRemoved only walks
			// the remaining list, so the removed quest's handler would otherwise stay attached.
			quest.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
			_activeQuests.Remove(quest);
			// Its observers go with it, so a quest given again gets observers of its own.
			for (int i = 0; i < quest.Conditions.Count; i++)
			{
				// The name must match the one built in CreateQuestObserver; for example, quest 5
				// with action Eat at condition index 0 gives "!QuestObserver5Eat0".
				var observer = GameObject.Find(string.Format("!QuestObserver{0}{1}{2}", quest.ID, quest.Conditions[i].QuestAction, i));
				if (observer != null)
					Destroy(observer);
			}
			RaiseOnQuestRemoved(quest);

			Save();
			return true;
		}

		public bool CompleteQuest(QuestUnit quest)
		{
			// Already completed or rewarded quests are refused, so OnQuestComplete fires only on
			// the transition into Complete.
			if (quest == null ||
			    quest.State == QuestState.Complete ||
			    quest.State == QuestState.RewardApplied)
			{
				return false;
			}

			QuestHelper.Log("quest completed!");
			quest.SetState(QuestState.Complete);
			RaiseOnQuestComplete(quest);
			Save();
			return true;
		}

		public bool ApplyReward(QuestUnit quest)
		{
			// Only a quest in the Complete state passes. It then moves to RewardApplied, so a
			// second call returns false and rewards are not granted twice.
			if (quest == null ||
			    quest.State != QuestState.Complete ||
			    quest.State == QuestState.RewardApplied)
			{
				return false;
			}

			QuestHelper.Log("Apply reward");
			foreach (var reward in quest.Rewards)
			{
				reward.ApplyReward();
			}

			quest.SetState(QuestState.RewardApplied);
			Save();
			return true;
		}

		public bool QuestOnTrack(QuestUnit quest)
		{
			return _activeQuests.Contains(quest);
		}

		public QuestUnit GetQuest(int id)
		{
			// Searches only active quests; a quest not in the list yields null after a log
			// message.
			var q = _activeQuests.Find(a => a.ID == id);

			if (q != null)
			{
				return q;
			}
			Debug.Log("unable to find quest!");
			return null;
		}

		private void CreateQuestObservers()
		{
			if (_activeQuests == null)
			{
				return;
			}

			foreach (var q in _activeQuests)
			{
				// Only the Complete state is skipped here; quests in any other state get
				// observers.
				if (q.State != QuestState.Complete)
				{
					CreateQuestObserver(q);
				}
			}
		}

		private void CreateQuestObserver(QuestUnit quest)
		{
			for (int i = 0; i < quest.Conditions.Count; i++)
			{
				var condition = quest.Conditions[i];
				var observerName = string.Format("!QuestObserver{0}{1}{2}", quest.ID,
					condition.QuestAction.ToString(), i);
				// An existing observer ends the whole loop for this quest, so conditions after it
				// are not created in this call.
				if (GameObject.Find(observerName) != null)
				{
					return;
				}

				var observer = _observerFactory.GetObserver(condition, quest, observerName);
				// Parenting under the manager keeps observers grouped beneath it in the hierarchy.
				observer.transform.SetParent(transform);
			}
		}

		private void SubscribeToQuests()
		{
			if (_activeQuests == null)
			{
				return;
			}

			foreach (var q in _activeQuests)
			{
				q.OnValuesUpdateUnit += OnQuestUpdatedHandler;
			}
		}

		private void UnsubscribeToQuests()
		{
			if (_activeQuests == null)
			{
				return;
			}

			foreach (var q in _activeQuests)
			{
				q.OnValuesUpdateUnit -= OnQuestUpdatedHandler;
			}
		}

		private void RaiseOnValuesChanged()
		{
			if (OnValuesChanged != null)
			{
				OnValuesChanged();
			}
		}

		private void RaiseOnQuestAdded(QuestUnit quest)
		{
			// Removing every handler before adding them back keeps each quest at exactly one
			// handler, since event += would otherwise attach a second one to quests that were
			// already subscribed.
			UnsubscribeToQuests();
			SubscribeToQuests();

			CreateQuestObservers();

			if (OnQuestAdded != null)
			{
				OnQuestAdded(quest);
			}
		}

		private void RaiseOnQuestRemoved(QuestUnit quest)
		{
			UnsubscribeToQuests();
			SubscribeToQuests();
			if (OnQuestRemoved != null)
			{
				OnQuestRemoved(quest);
			}
		}

		private void RaiseOnQuestComplete(QuestUnit quest)
		{
			UnsubscribeToQuests();
			SubscribeToQuests();
			if (OnQuestComplete != null)
			{
				OnQuestComplete(quest);
			}
		}

		/// <summary>
		/// Unity calls this after a scene loads; observers are created again, and any whose names
		/// already exist are skipped.
		/// </summary>
		private void OnLevelWasLoaded(int level)
		{
			CreateQuestObservers();
		}

		private void OnQuestUpdatedHandler(QuestUnit quest)
		{
			Save();
			// c starts true and &= folds in each condition, so a quest with no conditions counts
			// as complete at once.
			var c = true;

			for (int i = 0; i < quest.Conditions.Count; i++)
			{
				c &= quest.IsComplete(quest.Conditions[i]);
			}

			if (c)
			{
				// CompleteQuest returns false for a quest that is already complete, so repeated
				// updates do not complete it again.
				CompleteQuest(quest);
			}

			if (OnQuestUpdate != null)
			{
				OnQuestUpdate(quest);
			}
		}

		private void Save()
		{
		}

		private void Load()
		{
			SubscribeToQuests();
			CreateQuestObservers();
		}
	}
}
