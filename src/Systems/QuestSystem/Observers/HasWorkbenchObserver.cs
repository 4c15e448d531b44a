/*
 * Quest observer for owning a workbench of a given type and level. It watches EventAggregator
 * notifications for one exact event name and completes on a match, including a match stored before
 * the observer was set up.
 */
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    public class HasWorkbenchObserver : QuestAbstractObserver
    {
        private EventAggregatorSignal _signal;

        private EventAggregator _eventAggregator;

        private int _workbenchType;
        private int _workbenchLevel;
        private string _targetEvent;

        public HasWorkbenchObserver() { }

        [Inject]
        private void Construct(EventAggregatorSignal signal, EventAggregator eventAggr)
        {
            _signal = signal;
            _eventAggregator = eventAggr;
            _signal.Listen(OnEventRecieved);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _workbenchType = condition.ObjectIDs[0];
            _workbenchLevel = int.Parse(condition.AdditionalData["Level"]);
            // Example: type 3 and level 2 give AddWorkbench3|2. ObjectIDs[0] and an integer Level
            // entry must exist or setup throws.
            _targetEvent = $"{EventConstants.Craft.ADD_WORKBENCH}{_workbenchType}|{_workbenchLevel}";

            SetInitialProgress();

            // EventAggregator keeps every received event name, so a workbench added before this
            // observer existed still completes it. This check follows SetInitialProgress so that
            // the completion is written after the initial state.
            if (_eventAggregator.IsEventRecived(_targetEvent))
                OnEventRecieved(_targetEvent);
        }

        private void OnDisable()
        {
            _signal.Unlisten(OnEventRecieved);
        }

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;

            WriteProgress($"{1}/{1}");
            WriteProgressPercent(1f);
            WritePair("c_complete", "1");

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        /// <summary>
        /// Compares the full event name, so a workbench of the same type but another level does not
        /// match.
        /// </summary>
        private void OnEventRecieved(string action)
        {
            if (action != _targetEvent)
                return;

            UpdateQuestState();
        }
    }
}
