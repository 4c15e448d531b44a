/*
 * Shows the third tutorial message and waits until the use input fires, then raises completion and
 * hides the message. The waiting runs in a coroutine on the HelperController, and the handler on
 * SmartUseController.OnUseInput removes itself on its first call.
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
    public class ActionTutorialPhase3 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Static, so every instance of this class shares the flag. Execute clears it before the
        /// coroutine subscribes; otherwise a true left by an earlier run would end the wait at
        /// once.
        /// </summary>
        public static bool _isUseClicked = false;

        public ActionTutorialPhase3(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override void Execute()
        {
            _isUseClicked = false;

            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            HelperController.Instance.StartCoroutine(WaitCoroutine());
            Debug.Log("[Helper] Execute - StartCoroutine(WaitCoroutine())");
        }

        IEnumerator WaitCoroutine()
        {
            Debug.Log("[Helper] WaitCoroutine -");
            Game.Use.SmartUseController.OnUseInput += OnUseInputInputCallback;

            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);
            yield return new WaitUntil(() => _isUseClicked);

            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }

        void OnUseInputInputCallback(bool state)
        {
            Debug.Log("[Helper] OnUseCallback -");
            // Unsubscribing here means later use inputs no longer reach this handler.
            Game.Use.SmartUseController.OnUseInput -= OnUseInputInputCallback;
            _isUseClicked = true;
        }
    }
}
