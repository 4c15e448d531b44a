/*
 * Shows a configured helper message and sets the helper canvas order to 10. It then raises the
 * completion callback right away, without waiting for the message to close.
 */
using System;
using HelperSystem.Data;
using UI.Helper;
using UnityEngine;
using Patterns.Portable.Singletons;

namespace HelperSystem.Actions
{
    public class ActionBasic : AbstractHelperAction
    {
        const int DEFAULT_CANVAS_ORDER = 10;

        bool _activateOptionalBlock = true;

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType)
        {
            OnCompleteAction = callback;
            _messageType = messageType;
        }

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType, bool activateOptionalBlock) : this(callback, messageType)
        {
            _activateOptionalBlock = activateOptionalBlock;
        }

        public override void Execute()
        {
            // Unity's bool conversion means a missing or destroyed controller ends Execute with
            // nothing shown and no callback raised.
            if (!HelperController.Instance)
            {
                return;
            }

            HelperController.Instance.UIController.ShowMessage(GetData(), _activateOptionalBlock);
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

            RaiseOnCompleteAction();
        }
    }
}
