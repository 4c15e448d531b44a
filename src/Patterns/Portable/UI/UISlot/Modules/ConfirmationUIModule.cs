using System;
using UnityEngine;
using UnityEngine.UI;

namespace  Patterns.Portable.UI.UISlot.Modules
{
    /// <summary>
    /// Makes a slot ask before it runs its callback: the first tap opens the confirmation panel,
    /// its confirm button runs the callback. With DoAsk off the callback runs at once.
    /// </summary>
    public class ConfirmationUIModule : UIModule
    {
        public bool DoAsk = true;

        [SerializeField] private GameObject _panel;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Button _cancelButton;

        private Action _onConfirm;

        private void Awake()
        {
            if (_confirmButton) _confirmButton.onClick.AddListener(Confirm);
            if (_cancelButton) _cancelButton.onClick.AddListener(Cancel);
        }

        public void Ask(Action onConfirm)
        {
            if (!DoAsk)
            {
                onConfirm?.Invoke();
                return;
            }
            _onConfirm = onConfirm;
            if (_panel) _panel.SetActive(true);
        }

        public void Confirm()
        {
            var action = _onConfirm;
            Cancel();
            action?.Invoke();
        }

        public void Cancel()
        {
            _onConfirm = null;
            if (_panel) _panel.SetActive(false);
        }

        /// <summary>
        /// Drops a pending question; DoAsk is how the slot was set up and stays as it is.
        /// </summary>
        public override void Clear()
        {
            Cancel();
        }
    }
}
