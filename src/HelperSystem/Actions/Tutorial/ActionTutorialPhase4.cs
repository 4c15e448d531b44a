/*
 * Shows the tutorial message and waits for the next use input from SmartUseController.OnUseInput,
 * then raises completion and hides the message. The handler unsubscribes itself after its first
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Cutscene.Cutscene.Custom;
using Game.DataBase.Classes;
using Game.Player;
using Game.UI;
using HelperSystem.Data;
using UnityEngine;
using Patterns.Portable.Singletons;

namespace HelperSystem.Actions.Tutorial
{
    public class ActionTutorialPhase4 : AbstractHelperAction
    {
        const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Static and shared across instances. Execute here does not clear it, so once it is true,
        /// WaitUntil passes on its first check until other code sets it back to false.
        /// </summary>
        public static bool _isUseClicked = false;

        public ActionTutorialPhase4(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override void Execute()
        {
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            Game.Use.SmartUseController.OnUseInput += OnUseInputInputCallback;

            var data = GetData();

            HelperController.Instance.UIController.ShowMessage(data, false);
            // WaitUntil checks the flag once per frame.
            yield return new WaitUntil(() => _isUseClicked);

            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }

        void OnUseInputInputCallback(bool state)
        {
            Game.Use.SmartUseController.OnUseInput -= OnUseInputInputCallback;
            _isUseClicked = true;
        }
    }
}
