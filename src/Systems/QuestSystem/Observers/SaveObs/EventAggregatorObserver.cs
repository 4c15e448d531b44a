/*
 * Saves and restores the EventAggregator's record of received events under the EAGGR key in
 * DataBasePrefs. The constructor loads immediately, and SaveController's OnLoad and OnSave events
 * trigger later loads and saves. Saving builds a fresh snapshot and stores its Json.NET text.
 * Loading returns early for a new game or an empty stored string. Otherwise it deserializes the
 * snapshot and hands its events back to the aggregator.
 */
using Patterns.Portable.SQLiteDatabase.DatabasePrefs;
using Patterns.SaveSystems;
using Newtonsoft.Json;
using Systems.QuestSystem.Events;

namespace Systems.QuestSystem.Observers.SaveObs
{
	public class EventAggregatorObserver : AbstractObserver
	{
		private EventAggregator _eventAggregator;
		private EventAggregatorSnapshot _snapshot;

		public EventAggregatorObserver(EventAggregator aggr)
		{
			_eventAggregator = aggr;
			OnLoadHandler(SaveController.GlobalSaveId);
		}

		protected override string SAVE_KEY
		{
			get { return "EAGGR"; }
		}

		protected override void OnLoadHandler(int Id)
		{
			if (SaveController.IsNewGame)
			{
				return;
			}

			var loadString = DataBasePrefs.GetKey<string>(SAVE_KEY);

			if (string.IsNullOrEmpty(loadString))
			{
				return;
			}

			_snapshot = JsonConvert.DeserializeObject<EventAggregatorSnapshot>(loadString);
			ApplySnapshot();
		}

		protected override void OnSaveHandler(int saveID)
		{
			_snapshot = new EventAggregatorSnapshot(_eventAggregator);
			DataBasePrefs.WriteKey<string>(SAVE_KEY, _snapshot.GetData());
		}

		protected override void ApplySnapshot()
		{
			_eventAggregator.SetRecievedEvents(_snapshot.RecievedEvents);
		}
	}
}
