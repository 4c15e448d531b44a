namespace Systems.QuestSystem.QuestGivers
{
	/// <summary>
	/// Gives its quest when its triggers are met.
	/// </summary>
	public interface IQuestGiver
	{
		int QuestID { get; set; }

		void CheckTriggers();
	}
}
