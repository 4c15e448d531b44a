/*
 * Slot module that raises OnDoubleClick when two pointer clicks on the slot land less than
 * DoubleClickInterval (0.35 s) apart.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace  Patterns.Portable.UI.UISlot.Modules.uGUI
{
    public class DoubleClickUIModule : UIModule,IPointerClickHandler
    {
        public const float DoubleClickInterval = 0.35f;

        public event Action OnDoubleClick;
        /// <summary>
        /// Starting at -1 means the first click can never count as a double click, since Time.time
        /// + 1 is at least 1.
        /// </summary>
        public float ClickTime = -1;
        
        public void SetDoubleClick(Action callback)
        {
            // Assigning replaces any handlers already registered instead of adding to them.
            OnDoubleClick = callback;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
           

            if (OnDoubleClick != null && Time.time - ClickTime < DoubleClickInterval)
            {
                OnDoubleClick.Invoke();
            }
            
            // Every click updates ClickTime, including one that fires. Clicks at 1.0, 1.2 and 1.4
            // therefore fire twice, at 1.2 and at 1.4.
            ClickTime = Time.time;

        }
        
        
        public override void Initialize()
        {
            
                
        }

        public override void Clear()
        {
            OnDoubleClick = null;
        }
    }
}
