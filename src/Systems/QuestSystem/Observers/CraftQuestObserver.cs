/*
 * Quest observer that counts crafted items toward a target. It listens to CraftSignal and accepts
 * CompleteCraft events either for a listed item ID or, when the condition has no IDs, for any item
 * of one ItemTypes category. Each event's count is added to a stored total capped at the target.
 * The running total is kept in the condition data under a craft key and reported as text and
 * percent.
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
using Game.DataBase.Classes;
using Game.Inventory;
using Game.Constants;
using Patterns.Portable.Extensions;

namespace Systems.QuestSystem.Observers
{
    public class CraftQuestObserver : QuestAbstractObserver
    {
        private CraftSignal _craftSignal;

        private List<int> _targetObjectID;
        private int _craftTargetCount;
        private int _craftedCount;

        private ItemTypes _targetCategory;
        /// <summary>
        /// Defaults to Item, the first enum member; SetObservableQuest switches it to Category only
        /// when ObjectIDs is empty.
        /// </summary>
        private TrackState _trackState;
        
        private enum TrackState
        {
            Item,
            Category
        }

        [Inject]
        private void Construct(CraftSignal signal) 
        {
            _craftSignal = signal;
            _craftSignal.Listen(OnCraftHandler);
        }

        private void OnDisable()
        {
            _craftSignal.Unlisten(OnCraftHandler);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            if(condition.ObjectIDs.IsNullOrEmpty())
            {
                _trackState = TrackState.Category;
                // The Category entry, or None when absent, must name an ItemTypes member or
                // Enum.Parse throws.
                _targetCategory = (ItemTypes)(Enum.Parse(typeof(ItemTypes), GetAdditionalValue("Category", "None")));
            }
            else
            {
                _targetObjectID = condition.ObjectIDs;
            }
            
            // Count must exist in AdditionalData and be an integer, otherwise this throws. It is
            // read after the tracking mode is chosen and before the initial 0/target text is
            // written.
            _craftTargetCount = int.Parse(condition.AdditionalData["Count"]);
            SetInitialProgress();
        }

        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;

            string craftKey = "o_craft" + _targetObjectID;
            string recievedValue = GetAdditionalValue(craftKey, "0");
            int currentCount = int.Parse(recievedValue);
            // Example: stored 3, crafted 4 and target 5 give Clamp(7, 0, 5) = 5, which produces
            // text 5/5, percent 1 and the c_complete pair.
            currentCount = Mathf.Clamp(currentCount + _craftedCount, 0, _craftTargetCount);
            // Cleared so a later call without a new event adds nothing.
            _craftedCount = 0;

            WritePair(craftKey, currentCount.ToString());
            WriteProgress($"{currentCount}/{_craftTargetCount}");
            WriteProgressPercent((float)currentCount / (float)_craftTargetCount);

            if (currentCount >= _craftTargetCount)
            {
                WritePair("c_complete", "1");
            }

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }

        protected override void SetInitialProgress()
        {
            base.SetInitialProgress();
            WriteProgress($"{0}/{_craftTargetCount}");
        }

        private void OnCraftHandler(string action, string id, string count)
        {
            if (action != Events.EventConstants.Craft.CRAFT_OBJECT)
                return;

            int intID = int.Parse(id);

            switch (_trackState)
            {
                case TrackState.Item:
                    if (!_targetObjectID.Contains(intID))
                        return;
                    break;
                case TrackState.Category:
                    if (intID.ToItemType() != _targetCategory)
                        return;
                    break;
            }

            // Overwrites rather than adds, since UpdateQuestState consumes and clears it in the
            // same call.
            _craftedCount = int.Parse(count);

            UpdateQuestState();
        }
    }
}
