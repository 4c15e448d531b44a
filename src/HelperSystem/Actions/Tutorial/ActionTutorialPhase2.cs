/*
 * Runs the second tutorial step. It shows the message, waits for a press or touch, then waits
 * until enough look-axis movement has built up. After that it records id 2, raises completion and
 * hides the message. All waiting runs in a coroutine started on the HelperController, so Execute
 * returns at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HelperSystem.Data;
using UnityEngine;
using Patterns.Portable.CNControls.Scripts.CnInputSystem;
using Patterns.Portable.Singletons;

namespace HelperSystem.Actions.Tutorial
{
    public class ActionTutorialPhase2 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        const string ANALYTIC_CATEGORY = "tutor";
        const string ANALYTIC_ACTION_BEGIN = "onClick touchPad ";
        const string ANALYTIC_ACTION_END = "onRelease touchPad ";
        const string ANALYTIC_END_TIMER = "endTimerStep ";

        const int ANALTTIC_BEGIN_ID = 0;
        const int ANALTTIC_END_COMPLETE_ID = 2;

        public ActionTutorialPhase2(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override void Execute()
        {
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);
            yield return WaitForInput();

            CompleteAction();
        }

        IEnumerator WaitForInput()
        {
            while (false == HasInput())
            {
                yield return null;
            }
            SendOneTimeAnalyticEvent(ANALTTIC_BEGIN_ID,
                                                ANALYTIC_CATEGORY,
                                                ANALYTIC_ACTION_BEGIN + HelperMessageId.ToString(),
                                                string.Empty);

            // total adds the absolute Mouse X and Mouse Y axis values from CnInputManager, each
            // multiplied by frame time. For example, a steady X value of 1 with Y at 0 reaches 10
            // after 10 seconds; a value of 1 on both axes reaches it after 5.
            float total = 0;
            float amount = 10.0f;
            // Releasing the input does not reset or stop this accumulation.
            while (total < amount)
            {
                total += Mathf.Abs(CnInputManager.GetAxis("Mouse X")) * Time.deltaTime;
                total += Mathf.Abs(CnInputManager.GetAxis("Mouse Y")) * Time.deltaTime;
                yield return null;
            }
        }

        bool HasInput()
        {
            return Input.GetMouseButton(0) || Input.touchCount > 0;
        }

        void CompleteAction()
        {
            Debug.Log("[Helper] Tutorial 2 - CompleteAction");

            // Id 2 differs from the begin id 0, so one instance records both.
            SendOneTimeAnalyticEvent(ANALTTIC_END_COMPLETE_ID,
                                                          ANALYTIC_CATEGORY,
                                                          ANALYTIC_END_TIMER + HelperMessageId.ToString(),
                                                          string.Empty);
            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
