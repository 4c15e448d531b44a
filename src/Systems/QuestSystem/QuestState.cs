namespace Systems.QuestSystem
{
	/// <summary>
	/// Life cycle of a quest: given, progressed by its observers, completed, and rewarded.
	/// </summary>
	public enum QuestState
	{
		New,
		InProgress,
		Complete,
		RewardApplied
	}
}
