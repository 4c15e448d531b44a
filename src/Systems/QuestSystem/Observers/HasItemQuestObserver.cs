/*
 * Quest observer for holding items. Instead of counting events, it sums the inventory counts of
 * every record whose ID is listed in the condition and caps the sum at the Count target. Progress
 * and c_complete are written from that total. It recounts at setup and on each GetItem event for a
 * listed ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Game.Inventory;
using Patterns.Portable.Singletons;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    public class HasItemQuestObserver : QuestAbstractObserver
    {
        private List<int> _targetID;
        private int _targetCount;

        private InventorySignal _signal;

        [Inject]
        private void Construct(InventorySignal signal)
        {
            _signal = signal;
            _signal.Listen(OnInventoryHandler);
        }

        private void OnDisable()
        {
            _signal.Unlisten(OnInventoryHandler);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _targetCount = int.Parse(GetAdditionalValue("Count", "0"));
            _targetID = condition.ObjectIDs;
            // Runs once at setup so items already in the inventory count immediately. The target
            // and IDs are assigned first because the recount needs both.
            UpdateQuestState();
        }

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;


            string getItemKey = "o_hasItem" + _targetID;
            string recievedValue = GetAdditionalValue(getItemKey, "0");
            int currentCount = int.Parse(recievedValue);

            int recievedCount = 0;
            // Records come from the ItemStorageManager singleton's inventory storage, filtered by
            // the listed IDs. Example: records with counts 1 and 2 sum to 3, and with target 4 the
            // text reads 3/4 at 0.75.
            foreach (var item in AutoMonoSingleton<ItemStorageManager>.Instance.inventoryStorage.FilteredRecords(x => _targetID.Contains(x.Id)))
            {
                recievedCount += item.Count;
            }

            // The current inventory total is clamped to the target. Example:
            // 5 held with target 4 gives 4.
            currentCount = Mathf.Clamp(recievedCount, 0, _targetCount);

            WritePair(getItemKey, currentCount.ToString());
            WriteProgress($"{currentCount}/{_targetCount}");
            WriteProgressPercent((float)currentCount / (float)_targetCount);

            if (currentCount >= _targetCount)
            {
                WritePair("c_complete", "1");
            }

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        /// <summary>
        /// Only GetItem events for a listed ID trigger a recount. The count argument is unused
        /// because the total is read from storage.
        /// </summary>
        private void OnInventoryHandler(string action,string itemID,string count)
        {
            if (action != Events.EventConstants.Inventory.GET_ITEM)
                return;

            if (!_targetID.Contains(int.Parse(itemID)))
                return;

            UpdateQuestState();
        }
    }
}
