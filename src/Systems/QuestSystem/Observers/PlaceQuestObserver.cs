/*
 * Counts PlaceItem player actions whose value parses to one of the condition's object IDs, storing
 * the running total in the condition's AdditionalData until it reaches the configured Count.
 * Zenject injection subscribes the handler to PlayerSignal, and OnDisable removes it.
 * SetObservableQuest must run before any matching signal arrives, because it supplies the target
 * IDs and target count that the handler and UpdateQuestState read. Each counted action writes
 * progress text and a fraction. Once the target is met, it also writes the c_complete flag, then
 * asks the quest to update.
 */
using System;
using System.Collections.Generic;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;

namespace Systems.QuestSystem.Observers
{
	public class PlaceQuestObserver : QuestAbstractObserver
	{
		private PlayerSignal _playerSignal;
		private List<int> _targetObjectID;
		private int _placeTargetCount = 0;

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

			_targetObjectID = condition.ObjectIDs;

			// A missing Count entry falls back to "0", and GetAdditionalValue also inserts that
			// default into the condition's data.
			_placeTargetCount = Int32.Parse(GetAdditionalValue("Count", "0"));
			SetInitialProgress();
		}

		protected override void SetInitialProgress()
		{
			base.SetInitialProgress();
			WriteProgress(String.Format("{0}/{1}", 0, _placeTargetCount));
		}

		protected override void UpdateQuestState()
		{
			// Once the quest or this condition is done, further placements are ignored, so the
			// stored count stops growing.
			if (IsQuestCompleted() || IsConditionCompleted()) return;
			var keyName = "o_place" + _targetObjectID;

			var countPlaced = GetAdditionalValue(keyName, "0");

			var storedValue = Int32.Parse(countPlaced);
			storedValue++;
			WritePair(keyName, storedValue.ToString());

			WriteProgress(String.Format("{0}/{1}", storedValue, _placeTargetCount));
			// Example: with Count 3 and the second counted placement, progress becomes "2/3" and
			// the fraction is about 0.667.
			WriteProgressPercent((float) storedValue / (float) _placeTargetCount);
			if (storedValue >= _placeTargetCount)
			{
				WritePair("c_complete", 1.ToString());
			}

			QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID,
				_observableCondition.QuestAction);
			_observableQuest.UpdateProgress();
		}

		private void OnPlayerActionHandler(string action, string value)
		{
			if (action != "PlaceItem") return;
			var val = Int32.Parse(value);
			// Placed items outside the condition's object IDs do not count.
			if (!_targetObjectID.Contains(val)) return;
			UpdateQuestState();
		}
	}
}
