using System.Collections.Generic;

namespace Systems.QuestSystem.Events
{
    /// <summary>
    /// Turns craft, player, inventory and attack signals into string-keyed events. It keeps the
    /// latest value for each key and re-fires the key on EventAggregatorSignal.
    /// </summary>
    public class EventAggregator
    {
        private Zenject.Signals.CraftSignal _craft;
        private Zenject.Signals.PlayerSignal _player;
        private Zenject.Signals.InventorySignal _inventory;
        private Zenject.Signals.AttackSignal _attack;
        private Zenject.Signals.EventAggregatorSignal _mySignal;

        private Dictionary<string, string> _recievedEvents = new Dictionary<string, string>();

        /// <summary>
        /// Built by Zenject, which can call the private constructor. Subscribing here means events
        /// are recorded from creation on.
        /// </summary>
        private EventAggregator(Zenject.Signals.EventAggregatorSignal eventSignal, Zenject.Signals.CraftSignal craft,
            Zenject.Signals.PlayerSignal player, Zenject.Signals.InventorySignal inventory,Zenject.Signals.AttackSignal attack)
        {
            _craft = craft;
            _player = player;
            _mySignal = eventSignal;
            _inventory = inventory;
            _attack = attack;

            _craft.Listen(OnCraftEventRecieved);
            _player.Listen(OnEventRecieved);
            _inventory.Listen(OnInventoryRecieved);
            _attack.Listen(OnAttackRecieved);
        }

        /// <summary>
        /// Push all events, that triggers once on Awake() function.
        /// </summary>
        /// <param name="events"></param>
        public void SetRecievedEvents(Dictionary<string,string> events)
        {
            // Copies the dictionary, so later changes by the caller do not touch the stored
            // events.
            _recievedEvents = new Dictionary<string, string>(events);
        }

        /// <summary>
        /// return list of events, that triggers once on Awake() function.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string,string> GetRecievedEvents()
        {
            // Returns a copy, so callers cannot change the stored events.
            return new Dictionary<string, string>(_recievedEvents);
        }

        /// <summary>
        /// Fire event with empty string as value.
        /// </summary>
        /// <param name="eventName"></param>
        public void ReportEvent(string eventName)
        {
            OnEventRecieved(eventName, string.Empty);
        }

        /// <summary>
        /// Fire event with value.
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="value"></param>
        public void ReportEvent(string eventName,string value)
        {
            OnEventRecieved(eventName, value);
        }

        /// <summary>
        /// Quest system signals receivers.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="value"></param>
        private void OnEventRecieved(string action, string value)
        {
            // The latest value wins: a repeated event overwrites the earlier value.
            if(_recievedEvents.ContainsKey(action))
            {
                _recievedEvents[action] = value;
            }
            else
            {
                _recievedEvents.Add(action, value);
            }
            // Fired after the value is stored, so listeners can already read it through
            // GetEventValue.
            _mySignal.Fire(action);
        }

        private void OnCraftEventRecieved(string action, string itemID,string count)
        {
            // The key is the action plus the item ID, e.g. "CompleteCraft" and "12" give
            // "CompleteCraft12". The value is the count.
            OnEventRecieved(action + itemID, count);
        }
        private void OnInventoryRecieved(string action, string itemID, string count)
        {
            OnEventRecieved(action + itemID, count);
        }

        private void OnAttackRecieved(string action, string targetID, string weaponID)
        {
            // The target ID goes into the key and the weapon ID becomes the value.
            OnEventRecieved(action + targetID, weaponID);
        }

        /// <summary>
        /// GET method for events.
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public bool IsEventRecived(string eventName)
        {
            return _recievedEvents.ContainsKey(eventName);
        }

        /// <summary>
        /// GET method for values.
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public string GetEventValue(string eventName)
        {
            // Events never received read as "0", never null.
            return IsEventRecived(eventName) ? _recievedEvents[eventName] : "0";
        }
    }
}
