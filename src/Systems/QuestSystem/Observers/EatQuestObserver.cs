/*
 * Quest observer for eating. On each Eat player event whose value parses to a listed object ID, it
 * raises a stored counter by one and shows it against the Count target. It writes c_complete once
 * the counter reaches the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    public class EatQuestObserver : QuestAbstractObserver
    {
        private PlayerSignal _playerSignal;

        private List<int> _targetObjectID;

        private int _eatTargetCount;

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
            // AdditionalData must contain an integer Count; a missing key or bad text throws here.
            _eatTargetCount = int.Parse(condition.AdditionalData["Count"]);
            SetInitialProgress();
        }

        protected override void SetInitialProgress()
        {
            base.SetInitialProgress();
            WriteProgress($"{0}/{_eatTargetCount}");
        }

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;

            string eatKey = "o_eat" + _targetObjectID;
            string recievedValue = GetAdditionalValue(eatKey, "0");
            int currentCount = int.Parse(recievedValue);
            // Each qualifying event adds exactly one, whatever amount was eaten, and no cap is
            // applied. Example: with target 3, a stored 2 becomes 3, which gives text 3/3 and
            // percent 1, and c_complete is written.
            currentCount++;

            WritePair(eatKey, currentCount.ToString());
            WriteProgress($"{currentCount}/{_eatTargetCount}");
            WriteProgressPercent((float)currentCount / (float)_eatTargetCount);

            if(currentCount >= _eatTargetCount)
            {
                WritePair("c_complete", "1");
            }

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        /// <summary>
        /// Here the value carries the eaten object's ID, not a count; int.Parse throws on
        /// non-numeric text.
        /// </summary>
        private void OnPlayerActionHandler(string action, string value)
        {
            if (action != Events.EventConstants.Player.EAT)
                return;

            int intValue = int.Parse(value);

            if (!_targetObjectID.Contains(intValue))
                return;

            UpdateQuestState();
        }
    }
}
