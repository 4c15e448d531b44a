namespace Systems.QuestSystem.Configurations
{
	/// <summary>
	/// What a quest condition waits for; ObserverFactory picks the observer by it.
	/// </summary>
	public enum ActionType
	{
		Attack,
		Craft,
		Eat,
		Feed,
		Equip,
		HasItem,
		OpenMenu,
		GetItem,
		Place,
		Sleep,
		Tame,
		HasWorkbench,
		Level,
		Unlock,
		Harvest,
		Parameter,
		Use,
		Timer
	}
}
