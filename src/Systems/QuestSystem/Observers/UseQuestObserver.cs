/*
 * Only keeps its quest and condition; with an empty UpdateQuestState it records no progress.
 */
using Systems.QuestSystem.Configurations;

namespace Systems.QuestSystem.Observers
{
	public class UseQuestObserver : QuestAbstractObserver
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
