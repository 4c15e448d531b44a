/*
 * Quest observer for feeding. It listens to PlayerSignal and completes its condition on the first
 * Feed event, whatever value the event carries.
 */
using Systems.QuestSystem.Configurations;
using Systems.QuestSystem.Helpers;
using Systems.QuestSystem.Zenject.Signals;
using Zenject;

namespace Systems.QuestSystem.Observers
{
    /// <summary>
    /// Observer feeding of Tamed NPC process.
    /// </summary>
    public class FeedQuestObserver : QuestAbstractObserver
    {
        private PlayerSignal _playerSignal;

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
            SetInitialProgress();
        }

        /// <summary>
        /// Event handler for player 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="value"></param>
        private void OnPlayerActionHandler(string action, string value)
        {
            if (action != Events.EventConstants.Player.FEED)
                return;

            UpdateQuestState();
        }

        /// <summary>
        /// Progress text and percent are set to 1/1 and 1 at setup, before any feeding. Completion
        /// is therefore recorded only by the c_complete pair written in UpdateQuestState.
        /// </summary>
        protected override void SetInitialProgress()
        {
            base.SetInitialProgress();
            WriteProgress($"{1}/{1}");
            WriteProgressPercent(1f);
        }

        /// <summary>
        /// Returns early when IsQuestCompleted or IsConditionCompleted is true. Otherwise it writes
        /// c_complete and asks the quest to recompute, so later Feed events change nothing once the
        /// condition reports complete.
        /// </summary>
        protected override void UpdateQuestState()
        {
            if (IsQuestCompleted())
                return;

            if (IsConditionCompleted())
                return;

            WritePair("c_complete", "1");

            QuestHelper.Log("Update quest observer for quest{0} my observer type:{1}", _observableQuest.ID, _observableCondition.QuestAction);
            _observableQuest.UpdateProgress();
        }
    }
}
