/*
 * Keeps a list of pooled quest rows in step with the quest collection of the selected tab, and
 * keeps the shared detail panel on a valid quest. Construct builds the map from tab to collection
 * and selects the Active tab. Enabling the object, and every quest-added or quest-removed event,
 * rerun a diff that spawns rows for new quest IDs and despawns rows whose quest has left the
 * collection. Rows are keyed by quest ID, so each quest gets at most one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Patterns.Portable.Extensions;
using SmartLocalization;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.UI
{
	public class QuestUIController : MonoBehaviour
	{
		[SerializeField] private Transform _questViewsContent;

		private DiContainer _container;
		private Pool _pool;
		private QuestGameManager _questManager;
		private QuestTracker _tracker;
		private QuestUIInfo _infoView;

		private IQuestCollection _activeCollection;
		
		/// <summary>
		/// Scratch buffer reused across updates; it is cleared at the end of each pass.
		/// </summary>
		private List<int> _removeIDList = new List<int>(30);
		private Dictionary<int, QuestUIView> _createdViews = new Dictionary<int, QuestUIView>();
		private Dictionary<TabType, IQuestCollection> _contentTypes = new Dictionary<TabType, IQuestCollection>();

		[Inject]
		private void Construct(DiContainer container, Pool pool, QuestGameManager questManager, QuestUIInfo infoView, QuestTracker tracker)
		{
			_container = container;
			_pool = pool;
			_questManager = questManager;
			_infoView = infoView;
			_tracker = tracker;
			
			_contentTypes.Add(TabType.Active, new ActiveQuestCollection(questManager));
			_contentTypes.Add(TabType.Completed, new CompletedQuestCollection(tracker));
			
			SetContent(TabType.Active);
		}

		private void OnEnable()
		{
			QuestGameManager.OnQuestAdded += OnQuestAddedHandler;
			QuestGameManager.OnQuestRemoved += OnQuestRemovedHandler;

			UpdateQuestViews();
		}

		private void OnDisable()
		{
			QuestGameManager.OnQuestRemoved -= OnQuestRemovedHandler;
			QuestGameManager.OnQuestAdded -= OnQuestAddedHandler;
		}

		/// <summary>
		/// Requires _activeCollection to be set already by SetContent.
		/// </summary>
		private void UpdateQuestViews()
		{
			List<QuestUnit> collection = _activeCollection.GetCollection();
			
			foreach(QuestUnit unit in collection)
			{
				// Only fills an empty detail panel, so a quest that is already shown stays
				// selected.
				if(_infoView.Quest == null)
				{
					_infoView.ShowInfo(unit);
				}
				
				if(!_createdViews.ContainsKey(unit.ID))
				{
					CreateQuestView(unit);
				}
			}

			// IDs are collected first and removed afterwards, because removing from _createdViews
			// while enumerating it would throw.
			foreach(KeyValuePair<int, QuestUIView> view in _createdViews)
			{
				if(!collection.Contains(view.Value.TrackedQuest))
				{
					_removeIDList.Add(view.Key);
				}
			}

			foreach(int i in _removeIDList)
			{
				RemoveView(i);
			}
			
			_removeIDList.Clear();
		}

		private void CreateQuestView(QuestUnit quest)
		{
			QuestUIView view = _pool.Spawn();

			view.SetQuest(quest);

			view.transform.SetParent(_questViewsContent);
			view.transform.localScale = Vector3.one;

			view.gameObject.SetActive(true);

			_createdViews.Add(quest.ID, view);
		}

		private void RemoveView(int id)
		{
			if(_createdViews.ContainsKey(id))
			{
				_pool.Despawn(_createdViews[id]);
				_createdViews.Remove(id);
			}
		}

		private void OnQuestRemovedHandler(QuestUnit quest)
		{
			UpdateQuestViews();

			// The diff never replaces a shown quest. When the removed quest was the one on
			// display, the panel falls back to the first quest left, or to its empty state.
			if(_infoView.Quest == quest)
			{
				SetDefaultQuestInfo();
			}
		}

		private void SetDefaultQuestInfo()
		{
			List<QuestUnit> collection = _activeCollection.GetCollection();

			if(collection.IsNullOrEmpty())
			{
				_infoView.ShowInfo(null);
				return;
			}
			
			var unit = collection.First();

			if(unit != null)
			{
				_infoView.ShowInfo(unit);
			}
		}

		private void OnQuestAddedHandler(QuestUnit quest)
		{
			UpdateQuestViews();
		}

		public void SetContent(TabType type)
		{
			_activeCollection = _contentTypes[type];

			SetDefaultQuestInfo();
			UpdateQuestViews();
		}

		/// <summary>
		/// Casts the number straight to TabType; a value with no entry in _contentTypes makes the
		/// lookup throw.
		/// </summary>
		public void SetContent(int id)
		{
			SetContent((TabType)id);
		}

		public class Pool : MonoMemoryPool<QuestUIView>
		{
		}
	}
}
