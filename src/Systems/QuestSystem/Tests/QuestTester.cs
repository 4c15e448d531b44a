/*
 * Context-menu actions that push a quest chosen by _questID through the quest system. They fire
 * the same signals and aggregator events that the quest conditions and giver triggers are keyed
 * on. One pair reports a giver's false or true triggers, Check adds a quest and then repeatedly
 * fulfils, rewards and removes the first active quest, and two more fulfil conditions without
 * removing quests. PushConditionEvent maps each condition's ActionType to a signal fired with the
 * condition's object IDs and AdditionalData strings.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Constants;
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.Extensions;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using SQLite;
using Systems.QuestSystem;
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Data;
using Systems.QuestSystem.Events;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.QuestGivers;
using Systems.QuestSystem.Rewards;
using Systems.QuestSystem.Zenject.Signals;
using UnityEngine;
using Zenject;

namespace Systems.QuestSystem.Tests
{
    public class QuestTester : MonoBehaviour
    {
        [SerializeField]
        private int _questID;

        [Inject]
        private QuestGameManager _qGameManager;
        [Inject]
        private QuestTracker _questTracker;
        [Inject]
        private EventAggregator _eventAggr;
        [Inject]
        private PlayerSignal _playerSignal;
        [Inject]
        private CraftSignal _craftSignal;
        [Inject]
        private InventorySignal _invSignal;
        [Inject]
        private AttackSignal _attackSignal;


        /// <summary>
        /// Reports only the triggers whose configured value is false. If GetGiver finds nothing, or
        /// finds a giver that is not an AutoQuestGiver, giver is null and the loop throws
        /// NullReferenceException.
        /// </summary>
        [ContextMenu("Check giver fail")]
        private void CheckGiverFail()
        {
            var giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;
            foreach (KeyValuePair<string,bool> t in giver.Triggers)
            {
                if(t.Value==false) 
                    _eventAggr.ReportEvent(t.Key);
            }

            QuestHelper.Log("Failed giver state checked");
        }
        [ContextMenu("Check giver success")]
        private void CheckGiver()
        {
            // Reports only the triggers whose configured value is true, then runs Check on the
            // giver's quest unless that quest is already complete.
            var giver = _questTracker.GetGiver(_questID) as AutoQuestGiver;
            foreach (KeyValuePair<string,bool> t in giver.Triggers)
            {
                if(t.Value==false) 
                    continue;

                _eventAggr.ReportEvent(t.Key);
            }

            // A completed quest is not re-added, so a finished quest is never run through Check a
            // second time.
            if (_questTracker.IsComplete(giver.QuestID))
            {
                QuestHelper.Log("can't add quest because it's already complete");
                return;
            }

            QuestHelper.Log("success giver state checked");
            Check(giver.QuestID);
        }

        [ContextMenu("Check quest")]
        private void Check()
        {
            Check(_questID);
        }

        /// <summary>
        /// Unlike Check, this neither applies rewards nor removes the quest; it only fires each
        /// condition's event once.
        /// </summary>
        [ContextMenu("Put quest to active and complete it")]
        private void PutQuestAndCompleteIt()
        {
            QuestUnit quest=_questTracker.GetQuest(_questID);
            _qGameManager.AddQuest(quest);

            foreach(QuestCondition condition in quest.Conditions)
            {
                PushConditionEvent(quest,condition);
            }
        }

        [ContextMenu("Complete active quests")]
        private void CompleteActiveQuests()
        {
            // Fires every condition of every active quest once and leaves the quests in the list.
            foreach(QuestUnit quest in _qGameManager.ActiveQuests)
            {
                foreach (QuestCondition condition in quest.Conditions)
                {
                    PushConditionEvent(quest,condition);
                }
            }
        }

        /// <summary>
        /// The loop always takes ActiveQuests[0], so quests that become active during the pass are
        /// processed in turn. The counter caps the loop at 30 passes, so it ends even if the list
        /// never empties.
        /// </summary>
        private void Check(int questID)
        {
            QuestUnit quest = _questTracker.GetQuest(questID);
            _qGameManager.AddQuest(quest);

            int i=30;
            while (_qGameManager.ActiveQuests.Count > 0)
            {
                quest = _qGameManager.ActiveQuests[0];

                foreach (QuestCondition condition in quest.Conditions)
                {
                    PushConditionEvent(quest,condition);
                }

                // RETURN REWARDS
                _qGameManager.ApplyReward(quest);

                QuestHelper.Log("COMPLETE QUEST id:{0}", quest.ID);
                _qGameManager.RemoveQuest(quest);
                
                i--;
                if(i<=0) break;
                
            }

            QuestHelper.Log("test complete");
        }


        private void PushConditionEvent(QuestUnit quest, QuestCondition condition)
        {
            switch (condition.QuestAction)
            {
                case ActionType.Craft:

                    // With a "Category" entry, the category name is parsed as an ItemTypes value
                    // (Enum.Parse throws on an unknown name). A random database row whose ID maps
                    // to that type is then crafted, with the "Count" string as the amount. Without
                    // a category, each listed object ID is crafted.
                    if (condition.AdditionalData.ContainsKey("Category"))
                    {
                       ItemTypes Category = (ItemTypes)System.Enum.Parse(typeof(ItemTypes), condition.AdditionalData["Category"]);
                    
                        var craftList = DataBaseManager.GameDataBase.Table<UltimateData> ().Where (x => x.Id.ToItemType() == Category);

                        _craftSignal.Fire("CompleteCraft", craftList.PeekRandom().Id.ToString(),condition.AdditionalData["Count"]);
                    }
                    else
                    {
                        foreach (int id in condition.ObjectIDs)
                        {
                            _craftSignal.Fire ("CompleteCraft", id.ToString(),condition.AdditionalData["Count"]);
                        }     
                    }
              
                break;
                case ActionType.Place:
                // Fires once per object ID on each of Count rounds; with Count "2" and IDs 5 and
                // 7, the order is 5, 7, 5, 7.
                for(int i=0;i<int.Parse(condition.AdditionalData["Count"]);i++)
                    foreach (int id in condition.ObjectIDs)
                    {
                        _playerSignal.Fire("PlaceItem", id.ToString());
                    }

                    break;
                case ActionType.Eat:
                   // Same round-by-ID pattern as Place, firing "Eat" for each item ID.
                   for(int i=0;i<int.Parse(condition.AdditionalData["Count"]);i++)
                    foreach (int itemID in condition.ObjectIDs)
                    {
                        _playerSignal.Fire("Eat", itemID.ToString());
                    }
                    break;
                // Feed and Sleep carry no ID or count.
                case ActionType.Feed:
                    _playerSignal.Fire("Feed", string.Empty);
                break;
                case ActionType.Sleep:
                    _playerSignal.Fire("Sleep", string.Empty);
                break;
                case ActionType.HasWorkbench:
                    foreach (int id in condition.ObjectIDs)
                    {
                        // The signal data joins the ID and the "Level" entry with '|', for example
                        // "4|2".
                        _craftSignal.Fire ("AddWorkbench", id.ToString()+"|"+condition.AdditionalData["Level"], string.Empty);
                    }
                break;
                case ActionType.GetItem:
                    foreach (int id in condition.ObjectIDs)
                    {
                        _invSignal.Fire ("GetItem", id.ToString(), condition.AdditionalData["Count"]);
                    }
                break;
                case ActionType.Equip:
                    foreach (int id in condition.ObjectIDs)
                    {
                        _invSignal.Fire ("EquipItem", id.ToString(), string.Empty);
                    }
                break;
                case ActionType.Attack:
                     // Uses the first two object IDs as the signal's two arguments, so an Attack
                     // condition needs at least two IDs.
                     _attackSignal.Fire("Attack", condition.ObjectIDs[0].ToString(),condition.ObjectIDs[1].ToString());
                break;
                case ActionType.Tame:
                    foreach (int id in condition.ObjectIDs)
                    {
                        _playerSignal.Fire ("Tame", id.ToString());
                    }
                break;
                case ActionType.OpenMenu:
					// Uses the same action name as QuestUIReporter.ReportUIEvent, but reports only
					// the action-and-value form, not the joined name.
					_eventAggr.ReportEvent("OpenMenu", condition.AdditionalData["Name"]);
                break;
                // HasItem, like GetItem, fires the inventory "GetItem" signal with the Count entry
                // for each ID.
                case ActionType.HasItem:
                    foreach (int id in condition.ObjectIDs)
                    {
                        _invSignal.Fire ("GetItem", id.ToString(), condition.AdditionalData["Count"]);
                    }
				break;
				// Harvest also fires the inventory "GetItem" signal. Action types with no case
				// here fire nothing.
				case ActionType.Harvest:
					foreach (int id in condition.ObjectIDs)
					{
						_invSignal.Fire ("GetItem", id.ToString(), condition.AdditionalData["Count"]);
					}
				break;
            }
        }
    }

}
