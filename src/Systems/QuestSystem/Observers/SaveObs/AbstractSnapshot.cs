/*
 * Base for snapshots that turn their own state into a string through GetData.
 */
namespace Systems.QuestSystem.Observers.SaveObs
{
	public abstract class AbstractSnapshot
	{
		public abstract string GetData();
	}
}
