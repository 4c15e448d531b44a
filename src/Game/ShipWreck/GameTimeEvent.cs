/*
 * Provides a base timer component for shipwreck events and two concrete events that differ in key
 * and start delay. WreckManager calls CheckIsActive on each event. The event creates or restarts
 * its timer through the subclass's Initialize, asks the manager to show a wreck while the timer is
 * active, and removes it once the timer has ended. Disabling the component disposes its timer.
 */
using Game.Environment;
using Patterns.Portable.Extensions;
using UnityEngine;

namespace Game.ShipWreck
{
    public class GameTimeEvent : LogicComponent<WreckManager>
    {
        public Systems.TimeManager.TimeEvent TimeEvent;

        /// <summary>
        /// Subclasses must override this, because the base getter throws on the first
        /// CheckIsActive.
        /// </summary>
        public virtual string EVENT_KEY{ get { throw new System.Exception("EVENT_KEY NOT INITED"); } }
        
        public void CheckIsActive()
        {
            if(TimeEvent == null || !TimeEvent.IsInited)
            {
                Initialize();
            }
            // WreckManager.AddEvent ignores keys that are already active. Repeated checks while
            // the timer runs therefore keep the generator first picked instead of choosing a new
            // one.
            if (TimeEvent.IsActive())
            {
                Entity.AddEvent(EVENT_KEY, Entity.Awalible.PeekRandom());
            }
            if (TimeEvent.IsEnded())
            {
                Entity.RemoveEvent(EVENT_KEY);
            }
        }

        public virtual void Initialize()
        {
            Debug.LogError("Not Implemented.");
        }

        void OnDisable()
        {
            Dispose();
        }

        protected virtual void Dispose()
        {
            if (TimeEvent != null)
            {
                TimeEvent.Dispose();
            }
        }
    }

    public class OfflineWreckEvent : GameTimeEvent
    {
        /// <summary>
        /// Passed to Initialization only when the timer is first created; restarts pass false.
        /// </summary>
        public bool Notify;

        public override string EVENT_KEY { get { return "OFFLINE_DELAYED_WRECK"; } }

     

        public override void Initialize()
        {
            if (TimeEvent != null)
            {
                TimeEvent.Dispose();
                TimeEvent.Delete();
                TimeEvent.Initialization(false);
            }
            else
            {
                // 24*60 = 1440 minutes (a day) until the wreck, which then lasts the wreck length.
                TimeEvent = new Systems.TimeManager.TimeEvent(EVENT_KEY, 24*60, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization(Notify);
            }
        }

    }
    public class RegularWreckEvent : GameTimeEvent
    {
        public override string EVENT_KEY { get { return "GAME_DELAYED_WRECK"; } }

        public override void Initialize()
        {
            if (TimeEvent != null && TimeEvent.IsInited)
            {
                TimeEvent.Dispose();
                TimeEvent.Delete();
                TimeEvent.Initialization(false);
            }
            else
            {
                // With no PlayerPrefs entry under the key, the wreck starts immediately; otherwise
                // it starts after 1.5 * 60 = 90 minutes.
                if (!PlayerPrefs.HasKey(EVENT_KEY))
                {
                    TimeEvent = new Systems.TimeManager.TimeEvent(EVENT_KEY, 00, WreckManager.WRECK_MINUTES_LENGTH);
                    TimeEvent.Initialization(false);
                }
                else
                {
                    TimeEvent = new Systems.TimeManager.TimeEvent(EVENT_KEY, 1.5f * 60, WreckManager.WRECK_MINUTES_LENGTH);
                    TimeEvent.Initialization(false);
                }
            }

        }
    }
}
