/*
 * Json.NET-serializable holder for the EventAggregator's received-events dictionary. The
 * parameterless constructor is marked for deserialization, and the other constructor captures the
 * aggregator's current events.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Systems.QuestSystem.Events;

namespace Systems.QuestSystem.Observers.SaveObs
{
	public class EventAggregatorSnapshot : AbstractSnapshot
	{
		public Dictionary<string, string> RecievedEvents;

		[JsonConstructor]
		public EventAggregatorSnapshot()
		{
		}

		public EventAggregatorSnapshot(EventAggregator aggr)
		{
			RecievedEvents = aggr.GetRecievedEvents();
		}

		public override string GetData()
		{
			return JsonConvert.SerializeObject(this);
		}
	}
}
