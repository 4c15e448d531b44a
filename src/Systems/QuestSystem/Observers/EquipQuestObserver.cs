/*
 * Quest observer for equipping. It listens to InventorySignal and completes its condition in one
 * step the first time an EquipItem event names one of the condition's object IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    public class EquipQuestObserver : QuestAbstractObserver
    {
        private InventorySignal _invSignal;

        private List<int> _targetID;

        [Inject]
        private void Construct(InventorySignal signal)
        {
            _invSignal = signal;
            _invSignal.Listen(OnInventoryHandler);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _targetID = condition.ObjectIDs;
            SetInitialProgress();
        }


        private void OnDisable()
        {
            _invSignal.Unlisten(OnInventoryHandler);
        }

        /// <summary>
        /// Sets progress text 1/1, percent 1 and c_complete, then asks the quest to recompute. This
        /// is skipped when IsQuestCompleted or IsConditionCompleted returns true.
        /// </summary>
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

        private void OnInventoryHandler(string action, string id, string value)
        {
            // Compares with the Player constant, which has the same text as Inventory.EQUIP_ITEM,
            // so inventory equip events match. The third argument is ignored.
            if (action != Events.EventConstants.Player.EQUIP_ITEM)
                return;

            if (!_targetID.Contains(int.Parse(id)))
                return;

            UpdateQuestState();
        }
    }
}
