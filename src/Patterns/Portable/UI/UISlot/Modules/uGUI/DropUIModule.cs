/*
 * Slot module that accepts drops. When the dragged object carries a SimpleUISlot, that slot and
 * this module's Entity go to the registered ISlotDropHandler, or a warning is logged if no handler
 * is set. Drops of objects without a SimpleUISlot do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace  Patterns.Portable.UI.UISlot.Modules.uGUI
{
    public class DropUIModule : UIModule, IDropHandler
    {
        public ISlotDropHandler _slotHandler;

        public override void Initialize()
        {
            
        }

        public override void Clear()
        {
            // After Clear, drops only log the warning until SetHandler is called again.
            _slotHandler = null;
        }

        public void SetHandler(ISlotDropHandler slotHandler)
        {
            _slotHandler = slotHandler;
        }

        public void OnDrop(PointerEventData eventData)
        {
            var key = eventData.pointerDrag.GetComponent<SimpleUISlot>();
            
            
            if (key)
            {
                if (_slotHandler != null)
                {
                    _slotHandler.HandleDrop(key,Entity);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("[DropUIModule] NO HANDLER");
                }
            }
            else
            {
                
            }
            
        }
    }
}
