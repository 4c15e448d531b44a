namespace Systems.QuestSystem.UI
{
	/// <summary>
	/// Tabs of the quest window; buttons pass the value as an int.
	/// </summary>
	public enum TabType
	{
		Active = 0,
		Completed = 1
	}
}
