/*
 * Observer for harvest conditions that only passes setup to the base class. It subscribes to no
 * signal and its UpdateQuestState is empty, so it writes no progress.
 */
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    public class HarvesterQuestObserver : QuestAbstractObserver
    {
        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
        }

        protected override void UpdateQuestState()
        {
        }
    }
}
