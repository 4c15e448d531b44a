/*
 * Quest observer for opening a named menu. It listens to EventAggregatorSignal and completes its
 * condition the first time an OpenMenu event carries the menu name from the condition's Name
 * entry.
 */
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Systems.QuestSystem.Events;

namespace Systems.QuestSystem.Observers
{
    public class OpenMenuQuestObserver : QuestAbstractObserver
    {
        private EventAggregatorSignal _signal;

        private EventAggregator _aggregator;

        private string _menuName;

        public OpenMenuQuestObserver() { }

        [Inject]
        private void Construct(EventAggregatorSignal signal,EventAggregator aggregator)
        {
            _signal = signal;
            _aggregator = aggregator;
            _signal.Listen(OnEventRecieved);
        }

        private void OnDisable()
        {
            _signal.Unlisten(OnEventRecieved);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            // Defaults to an empty string. This matches an OpenMenu event reported without a
            // value, since ReportEvent(name) stores string.Empty.
            _menuName = GetAdditionalValue("Name", string.Empty);

            SetInitialProgress();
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

        private void OnEventRecieved(string action)
        {
            if (action != EventConstants.UI.OPEN_MENU)
                return;

            // EventAggregator stores the value before firing the signal, so this reads the value
            // of the event being handled. GetEventValue returns 0 as text for an unknown name.
            if (_aggregator.GetEventValue(action) != _menuName)
                return;

            UpdateQuestState();
        }
    }
}
