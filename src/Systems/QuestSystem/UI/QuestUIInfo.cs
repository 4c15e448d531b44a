/*
 * Shows the details of one selected quest: its localized name and text, a fixed set of condition
 * and reward slots, and a reward button that is enabled only when the quest is complete. ShowInfo
 * moves the OnValuesUpdate subscription from the old quest to the new one, so the panel redraws
 * whenever its quest changes. Passing null switches to the empty-state content. Collecting the
 * reward applies it and then removes the quest through the shared manager.
 */
using SmartLocalization;
using Systems.QuestSystem.Configurations;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Systems.QuestSystem.UI
{
	public class QuestUIInfo : MonoBehaviour
	{
		[Inject]
		private QuestGameManager _questManager;
		
		[SerializeField] private Transform _rewardRoot;
		[SerializeField] private GameObject _rewardPrefab;
		[SerializeField] private QuestInfoSlot[] _rewardSlots;
		
		[SerializeField] private Transform _conditionRoot;
		[SerializeField] private GameObject _conditionPrefab;
		[SerializeField] private QuestInfoSlot[] _conditionSlots;
		
		[SerializeField] private Text _questInfo;
		[SerializeField] private Text _questName;

		private QuestUnit _quest;
		public QuestUnit Quest => _quest;
		
		[SerializeField] private GameObject _enabledContent;
		[SerializeField] private GameObject _disabledContent;
		
		[SerializeField] private Button _rewardButton;

        private void Awake()
        {
	        SetView(_quest != null);
        }

        /// <summary>
        /// Rerunning ShowInfo restores the subscription dropped in OnDisable and redraws with the
        /// current values.
        /// </summary>
        private void OnEnable()
		{
			if(_quest != null)
			{
				ShowInfo(_quest);
			}
		}

		private void OnDisable()
		{
			if(_quest != null)
			{
				_quest.OnValuesUpdate -= OnQuestUpdate;
			}
		}

		public void ShowInfo(QuestUnit quest)
		{
			// Unsubscribing before reassigning keeps the old quest from still redrawing this
			// panel.
			if(_quest != null)
			{
				_quest.OnValuesUpdate -= OnQuestUpdate;
			}
			
			_quest = quest;
			SetView(_quest != null);

			if(_quest != null)
			{
				_quest.OnValuesUpdate += OnQuestUpdate;
			}
			else
			{
				return;
			}

			UpdateInfo();
		}

		private void UpdateInfo()
		{
			_rewardButton.interactable = _quest.State == QuestState.Complete;

			// The slot count caps what is shown: with three slots and two conditions, slots 0 and
			// 1 are filled and slot 2 is hidden; a fourth condition would have no slot.
			for(int i = 0; i < _conditionSlots.Length; i++)
			{
				if(i < _quest.Conditions.Count && _quest.Conditions[i] != null)
				{
					_conditionSlots[i].InitializeSlot(_quest.Conditions[i].GetProgress(), _quest.Conditions[i].GetSpriteName());
					_conditionSlots[i].gameObject.SetActive(true);
				}
				else
				{
					_conditionSlots[i].gameObject.SetActive(false);
				}
			}
			
			for(int i = 0; i < _rewardSlots.Length; i++)
			{
				// Rewards whose RewardType is "Quest" never get a slot.
				if(i < _quest.Rewards.Count && _quest.Rewards[i] != null && _quest.Rewards[i].RewardType != "Quest")
				{
					_rewardSlots[i].InitializeSlot(_quest.Rewards[i].GetInfo(), _quest.Rewards[i].GetSprite());
					_rewardSlots[i].gameObject.SetActive(true);
				}
				else
				{
					_rewardSlots[i].gameObject.SetActive(false);	
				}
			}

			_questName.text = LanguageManager.Instance.GetTextValue(_quest.GetTitle());
			_questInfo.text = LanguageManager.Instance.GetTextValue(_quest.GetPhrase());
		}

		private void SetView(bool isActive)
		{
			_enabledContent.SetActive(isActive);
			_disabledContent.SetActive(!isActive);
		}
		
		private void OnQuestUpdate()
		{
			UpdateInfo();
		}

		public void BtnApplyReward()
		{
			if(_quest == null)
			{
				return;
			}

			_questManager.ApplyReward(_quest);
			_questManager.RemoveQuest(_quest);
		}
	}
}
