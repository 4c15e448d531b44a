/*
 * Defines the first shipwreck event, keyed FIRST_WRECK, whose timer starts with no delay and runs
 * for the standard wreck length. Re-initializing disposes and deletes the timer, then reuses the
 * same object.
 */
namespace Game.ShipWreck
{
    public class FirstWreckEvent : GameTimeEvent
    {

        public override string EVENT_KEY { get { return "FIRST_WRECK"; } }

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
                TimeEvent = new Systems.TimeManager.TimeEvent(EVENT_KEY, 00, WreckManager.WRECK_MINUTES_LENGTH);
                TimeEvent.Initialization(false);
            }
        }
    }
}
