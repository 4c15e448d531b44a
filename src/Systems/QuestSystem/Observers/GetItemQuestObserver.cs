/*
 * Quest observer for collecting items. It listens to InventorySignal and takes GetItem events for
 * listed object IDs that carry a positive count. That count is added to a stored total capped at
 * the Count target, and c_complete is written when the total reaches it. Unlike several sibling
 * observers, it unsubscribes in OnDestroy rather than OnDisable.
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
    /// <summary>
    /// Observer getting item from Inventory process.
    /// </summary>
    public class GetItemQuestObserver : QuestAbstractObserver
    {
        private List<int> _objectID;

        private int _targetCount;

        private int _recievedCount;

        private InventorySignal _invSignal;

        [Inject]
        private void Construct(InventorySignal signal)
        {
            _invSignal = signal;
            _invSignal.Listen(OnInventoryHandler);
        }

        private void OnDestroy()
        {
            // The signal is null when injection never ran, so the guard avoids a
            // NullReferenceException on destroy.
            if (_invSignal != null)
                _invSignal.Unlisten(OnInventoryHandler);
        }
      
        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _objectID = condition.ObjectIDs;
            // Count defaults to 0 when absent. With target 0 the clamp gives 0, the percent is 0/0
            // (NaN as a float), and 0 >= 0 writes c_complete on the first matching event.
            _targetCount = int.Parse(GetAdditionalValue("Count", "0"));
            SetInitialProgress();
        }

        protected override void SetInitialProgress()
        {
            base.SetInitialProgress();
            WriteProgress($"{0}/{_targetCount}");
        }

        /// <summary>
        /// Update current quest progress state.
        /// </summary>
        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;

            // Parsed values from concrete quest.
            string getItemKey = "o_getItem" + _objectID;
            string recievedValue = GetAdditionalValue(getItemKey, "0");
            int currentCount = int.Parse(recievedValue);
            // Example: stored 2, received 5 and target 4 give Clamp(7, 0, 4) = 4, which produces
            // text 4/4 and c_complete. The amount is cleared next so it is added only once.
            currentCount = Mathf.Clamp(currentCount + _recievedCount,0, _targetCount);
            _recievedCount = 0;

            WritePair(getItemKey, currentCount.ToString());
            WriteProgress($"{currentCount}/{_targetCount}");
            WriteProgressPercent((float)currentCount / (float)_targetCount);

            if(currentCount >= _targetCount)
            {
                WritePair("c_complete", "1");
            }

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        /// <summary>
        /// Event handler for inventory 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="id"></param>
        /// <param name="count"></param>
        private void OnInventoryHandler(string action, string id, string count)
        {
            if (action != Events.EventConstants.Inventory.GET_ITEM)
                return;

            int intID = int.Parse(id);

            if (!_objectID.Contains(intID))
                return;

            int intCount = int.Parse(count);

            // Zero or negative counts are dropped, so removals do not lower the stored total.
            if (intCount <= 0)
                return;

            _recievedCount = intCount;

            UpdateQuestState();
        }
    }
}
