/*
 * Forwards UI actions to the event aggregator, and ReportUIEvent fixes the action to "OpenMenu".
 */
using UnityEngine;
using Systems.QuestSystem;
using Systems.QuestSystem.Rewards;
using Systems.QuestSystem.Events;
using Zenject;
using DevToDev;

namespace Systems.QuestSystem
{
	public class QuestUIReporter : MonoBehaviour
	{
		[Inject]
		private EventAggregator _aggregator;

		public void ReportEvent(string action, string value)
		{
			_aggregator.ReportEvent(action, value);
			// Also reports the joined name with an empty value, so ReportUIEvent("Map") produces
			// both "OpenMenu" with "Map" and "OpenMenuMap".
			_aggregator.ReportEvent(action + value, string.Empty);
		}

		public void ReportUIEvent(string value)
		{
			ReportEvent("OpenMenu", value);
		}
	}
}
