/*
 * Completes its condition in a single step when the player tames one of the condition's target
 * object IDs. Injection subscribes the handler to PlayerSignal, and OnDisable removes it.
 * SetObservableQuest stores the target IDs and writes the starting 0/1 progress, so it must run
 * before any Tame signal. A Tame action whose value parses to a listed ID writes 1/1, a full
 * fraction and c_complete, then updates the quest.
 */
using System;
using System.Collections.Generic;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;

namespace Systems.QuestSystem.Observers
{
	public class TameQuestObserver : QuestAbstractObserver
	{
		private List<int> _beastTargetID;
		private PlayerSignal _playerSignal;

		[Inject]
		private void Construct(PlayerSignal signal)
		{
			_playerSignal = signal;
			_playerSignal.Listen(OnPlayerSignalRecieved);
		}

		private void OnDisable()
		{
			_playerSignal.Unlisten(OnPlayerSignalRecieved);
		}

		public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
		{
			base.SetObservableQuest(quest, condition);
			_beastTargetID = condition.ObjectIDs;
			SetInitialProgress();
		}

		protected override void UpdateQuestState()
		{
			// Tames after the quest or condition is done change nothing.
			if (IsQuestCompleted() || IsConditionCompleted()) return;
			WriteProgress(String.Format("{0}/{1}", 1, 1));
			WriteProgressPercent(1f);
			WritePair("c_complete", 1.ToString());
			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,
				_observableCondition.QuestAction);
			_observableQuest.UpdateProgress();
		}

		private void OnPlayerSignalRecieved(string action, string value)
		{
			if (action != "Tame") return;
			var val = Int32.Parse(value);
			if (!_beastTargetID.Contains(val)) return;

			UpdateQuestState();
		}
	}
}
