/*
 * Slot module that shows a countdown to Timer on a panel. SetTimer takes either seconds from now
 * or an absolute time, both measured against TimeManager.CurrentDateTime, and shows the panel only
 * if that time is still ahead. Update reformats the remaining time every frame and hides the panel
 * once the time runs out.
 */
using UnityEngine;
using Systems.TimeManager;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    public class TimerUIModule : UIModule
    {
        public GameObject Panel;
        public Text Text;
        public System.DateTime Timer;

        public void SetTimer(float deltaSeconds)
        {
            // Zero or negative seconds put Timer at or before now, so the panel is hidden at once.
            Timer = TimeManager.CurrentDateTime.AddSeconds(deltaSeconds);
            SetActive(IsActive);
        }
        
        public void SetTimer(System.DateTime time)
        {
            Timer = time;
            SetActive(IsActive);
        }

        public bool IsActive => TimeManager.CurrentDateTime < Timer;

        private void Update()
        {
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (IsActive)
            {
                var delta = Timer - TimeManager.CurrentDateTime;
                // Formats hours, minutes and seconds as two digits each, so 1 h 5 min 9 s shows as
                // 01:05:09. Days are dropped, so 26 hours shows as 02:00:00.
                Text.text = string.Format("{0:D2}:{1:D2}:{2:D2}",delta.Hours,delta.Minutes,delta.Seconds);
            }
            else
            {
                Clear();
            }
        }

        public void SetActive(bool state)
        {
            Panel.SetActive(state);
        }

        public override void Clear()
        {
           SetActive(false);
        }
    }
}
