/*
 * Quest observer for attack conditions. It subscribes to AttackSignal on injection and filters
 * attack events by target and weapon ID against the condition's ObjectIDs. It writes a completed
 * state on the first match.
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

// Observes 'Attack' action of different Npc.
namespace Systems.QuestSystem.Observers
{
    public class AttackQuestObserver : QuestAbstractObserver
    {
        private AttackSignal _attackSignal;

        private List<int> _targetID;
        private List<int> _weaponID;

        [Inject]
        private void Construct(AttackSignal signal)
        {
            _attackSignal = signal;
            _attackSignal.Listen(OnAttackRecieved);
        }

        public override void SetObservableQuest(QuestUnit quest, QuestCondition condition)
        {
            base.SetObservableQuest(quest, condition);
            _targetID = condition.ObjectIDs;
            _weaponID = condition.ObjectIDs;
        }

        private void OnDisable()
        {
            _attackSignal.Unlisten(OnAttackRecieved);
        }

        /// <summary>
        /// Writes a one-step result: progress text 1/1, percent 1 and the c_complete pair, then
        /// asks the quest to recompute. It returns early if IsQuestCompleted or
        /// IsConditionCompleted is true, so repeated hits do nothing more.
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

        /// <summary>
        /// Ignores other actions. The target and weapon arrive as strings and are parsed with
        /// int.Parse, which throws on non-numeric text, before the membership checks.
        /// </summary>
        private void OnAttackRecieved(string action, string targetID, string weaponID)
        {
            if (action != Events.EventConstants.Attack.ATTACK)
                return;

            if (!_targetID.Contains(int.Parse(targetID)))
                return;

            if (!_weaponID.Contains(int.Parse(weaponID)))
                return;

            UpdateQuestState();
        }

    }
}
