/*
 * One pooled list row for a quest, showing its localized title, the same progress value on every
 * slider, and the inspector-configured object group for its current state. The row redraws on each
 * OnValuesUpdate from the tracked quest. Pressing the row sends its quest to the shared detail
 * panel.
 */
using System;
using System.Collections.Generic;
using Systems.QuestSystem.Configurations;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace Systems.QuestSystem.UI
{
	public class QuestUIView : MonoBehaviour
	{
		public QuestUnit TrackedQuest { get; private set; }
		
		[SerializeField] private Text _headerLabel;
		[SerializeField] private Slider[] _progressBars;
		[SerializeField] private List<StateContainer> _states;
		
		private StateContainer _currentState;

		public void SetQuest(QuestUnit quest)
		{
			if(TrackedQuest != null)
			{
				TrackedQuest.OnValuesUpdate -= OnQuestUpdate;
			}
			TrackedQuest = quest;
			TrackedQuest.OnValuesUpdate += OnQuestUpdate;

			UpdateView();
		}

		private void OnQuestUpdate()
		{
			UpdateView();
		}
		
		private void OnEnable()
		{
			if(TrackedQuest != null)
			{
				TrackedQuest.OnValuesUpdate += OnQuestUpdate;
				UpdateView();
			}
		}

		/// <summary>
		/// Unsubscribing while disabled stops an inactive row from redrawing.
		/// </summary>
		private void OnDisable()
		{
			if(TrackedQuest != null)
			{
				TrackedQuest.OnValuesUpdate -= OnQuestUpdate;
			}
		}

		private void UpdateView()
		{
			_headerLabel.text = LanguageManager.Instance.GetTextValue(TrackedQuest.GetTitle());

			foreach(Slider bar in _progressBars)
			{
				bar.value = TrackedQuest.GetProgress();
			}

			SetState(TrackedQuest.State);
		}

		private void SetState(QuestState state)
		{
			if(_currentState != null)
			{
				_currentState.SetActive(false);
			}
			
			// Find returns the first container whose state matches; with no match, all state
			// groups stay hidden.
			_currentState = _states.Find(s => s.CurrentState == state);

			if(_currentState != null)
			{
				_currentState.SetActive(true);
			}
		}

		[Inject]
		private QuestUIInfo _infoView;
		
		public void BtnShowInfo()
		{
			_infoView.ShowInfo(TrackedQuest);
		}
		
		/// <summary>
		/// Serializable so that each state's object group can be set up in the inspector.
		/// </summary>
		[Serializable]
		internal class StateContainer
		{
			public QuestState CurrentState;
			[SerializeField] private GameObject[] _activeObjects;

			public void SetActive(bool isActive)
			{
				foreach(GameObject o in _activeObjects)
				{
					o.SetActive(isActive);
				}
			}
		}
	}
}
