/*
 * Slot module that drags the slot's image with the pointer. OnBeginDrag gives the image its own
 * Canvas with sorting order 100 and remembers its local position. OnDrag moves the image to the
 * pointer's screen position. OnEndDrag destroys that Canvas and puts the image back. Disabling the
 * module part-way through a drag runs OnEndDrag, so the image returns.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules.uGUI
{
    public class DragUIModule : UIModule, IDragHandler,IBeginDragHandler,IEndDragHandler
    {
        private Vector3 _beginPosition;
        private Canvas _sortingCanvas;
        private GameObject _dragGameObject;
        
        

        void OnDisable()
        {
            if (_sortingCanvas)
            {
                // Passing null works because OnEndDrag never reads the event data.
                OnEndDrag(null);
            }
        }


        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_sortingCanvas)
            {
               
                _sortingCanvas = Entity.SlotImage.gameObject.AddComponent<Canvas>();
            }
 
            if (!_dragGameObject)
            {
                _dragGameObject = Entity.SlotImage.gameObject;
            }
            _sortingCanvas.enabled = true;
            _sortingCanvas.overrideSorting = true;
            _sortingCanvas.sortingOrder = 100;
            _beginPosition = _dragGameObject.transform.localPosition;
        }
        
        
        public void OnDrag(PointerEventData eventData)
        {
            // World position is set straight from screen coordinates, which match the pointer on a
            // screen-space overlay canvas.
            _dragGameObject.transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_dragGameObject)
            {
                _dragGameObject = Entity.SlotImage.gameObject;
            }
            
            if (_sortingCanvas)
            {
                // The Canvas is destroyed at the end of each drag, so the next OnBeginDrag finds
                // it null and adds a fresh one.
                Destroy(_sortingCanvas);
            }
         
            if (_dragGameObject)
            {
                _dragGameObject.transform.localPosition = _beginPosition;
            }
         
        }

        public override void Initialize()
        {
        }

        public override void Clear()
        {
        }
    }
}
