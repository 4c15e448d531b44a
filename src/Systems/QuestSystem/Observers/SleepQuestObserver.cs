/*
 * Completes its condition in a single step when the player fires a Sleep action. Injection
 * subscribes the handler to PlayerSignal, and OnDisable unsubscribes it. SetObservableQuest stores
 * the quest and condition and writes the base 0/1 progress. On a Sleep signal, unless the quest or
 * condition is already done, UpdateQuestState writes 1/1, a full fraction and the c_complete flag,
 * then asks the quest to update.
 */
using System;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;

namespace Systems.QuestSystem.Observers
{
	public class SleepQuestObserver : QuestAbstractObserver
	{
		private PlayerSignal _playerSignal;

		[Inject]
		private void Construct(PlayerSignal signal)
		{
			_playerSignal = signal;
			_playerSignal.Listen(OnPlayerActionHandler);
		}

		private void OnDisable()
		{
			_playerSignal.Unlisten(OnPlayerActionHandler);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			SetInitialProgress();
		}

		protected override void UpdateQuestState()
		{
			if (IsQuestCompleted() || IsConditionCompleted()) return;
			WriteProgress(String.Format("{0}/{1}", 1, 1));
			WriteProgressPercent(1f);
			WritePair("c_complete", 1.ToString());
			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,
				_observableCondition.QuestAction);
			_observableQuest.UpdateProgress();
		}

		private void OnPlayerActionHandler(string action, string value)
		{
			if (action != "Sleep") return;
			UpdateQuestState();
		}
	}
}
