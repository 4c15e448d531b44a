/*
 * Wraps a SimpleUISlot, built lazily as a hidden child when none is assigned, so that a tap on it
 * runs the caller's callback. SetCallback stores that callback and points the inner slot at
 * OnConfirm, which hides the slot before forwarding the slot and data.
 */
using System;
using UnityEngine;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    /// <summary>
    /// A small slot that pops up over its owner slot (e.g. a "Use" button over an item). Tapping it
    /// runs its callback and hides it again.
    /// </summary>
    public class ConfirmationUISlot : UIModule
    {
        [SerializeField]
        private SimpleUISlot _slot;

        private Action<SimpleUISlot, object> _callback;

        public SimpleUISlot Slot
        {
            get
            {
                if (_slot == null)
                {
                    // Created inactive under this object; SetActive(true) is what shows it.
                    var go = new GameObject("Confirmation");
                    go.transform.SetParent(transform, false);
                    go.SetActive(false);
                    _slot = go.AddComponent<SimpleUISlot>();
                }
                return _slot;
            }
        }

        public TTarget FirstOrCreate<TTarget>(Func<UIModule, bool> predicate = null) where TTarget : UIModule, new()
        {
            return Slot.FirstOrCreate<TTarget>(predicate);
        }

        public void SetCallback(Action<SimpleUISlot, object> callback, object data = null)
        {
            _callback = callback;
            Slot.SetCallback(OnConfirm, data);
        }

        public void SetActive(bool state)
        {
            Slot.gameObject.SetActive(state);
        }

        private void OnConfirm(SimpleUISlot slot, object data)
        {
            // Hidden before the callback runs, so a callback that shows it again leaves it shown.
            SetActive(false);
            _callback?.Invoke(slot, data);
        }

        public override void Clear()
        {
            _callback = null;
            // Reads the field, not Slot, so clearing never creates the child.
            if (_slot != null)
            {
                _slot.Clear();
                _slot.gameObject.SetActive(false);
            }
        }
    }
}
