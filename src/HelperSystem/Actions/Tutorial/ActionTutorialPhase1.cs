/*
 * Runs the first tutorial step as a coroutine on the HelperController. It shows the message
 * without the optional block and turns on the game canvas. It then waits for a press, waits out a
 * timer, and raises completion before hiding the message. HasInput counts a held left mouse button
 * or any touch as input, and analytic ids 0 and 1 are each recorded at most once per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Cutscene.Cutscene.Custom;
using HelperSystem.Data;
using UnityEngine;
using Patterns.Portable.Singletons;

namespace HelperSystem.Actions.Tutorial
{
    public class ActionTutorialPhase1 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        const string ANALYTIC_CATEGORY = "tutor";
        const string ANALYTIC_ACTION_BEGIN = "onClick joystic ";
        const string ANALYTIC_ACTION_END = "onRelease joystic ";
        const string ANALYTIC_END_TIMER = "endTimerStep ";
        const int ANALTTIC_BEGIN_ID = 0;
        const int ANALTTIC_END_ID = 1;

        Vector3 _initialPos;
        public ActionTutorialPhase1(Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase1;
        }

        NewGameCutscene _cutsceneController;

        float _completeDistance = 7f;
        public override void Execute()
        {
            _cutsceneController = UnityEngine.Object.FindObjectOfType<NewGameCutscene>();

            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);

            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);

            Game.UI.GameUIManager.Instance.SetActiveController<Game.UI.GameCanvasUIController>(true);
            yield return WaitForInput();

            CompleteAction();
        }

        IEnumerator WaitForInput()
        {
            // Polls once per frame; nothing further happens until the first press or touch.
            while (false == HasInput())
            {
                yield return null;
            }
            SendOneTimeAnalyticEvent(ANALTTIC_BEGIN_ID,
                                                ANALYTIC_CATEGORY,
                                                ANALYTIC_ACTION_BEGIN + HelperMessageId.ToString(),
                                                string.Empty);

            // The timer counts down by scaled Time.deltaTime. At 60 frames a second it ends after
            // about 420 frames, and it makes no progress while Time.timeScale is 0.
            float waitTime = 7f;
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;

                if (GetDeltaDistance() >= _completeDistance)
                {
                    // Setting waitTime to 0 ends the loop after this frame's yield.
                    waitTime = 0;
                }

                // Releasing the input during the timer records id 1 once, but it does not end the
                // wait.
                if (!HasInput())
                {
                    SendOneTimeAnalyticEvent(ANALTTIC_END_ID,
                                                     ANALYTIC_CATEGORY,
                                                     ANALYTIC_ACTION_END + HelperMessageId.ToString(),
                                                     string.Empty);
                }
                yield return null;
            }
        }

        bool HasInput()
        {
            return Input.GetMouseButton(0) || Input.touchCount > 0;
        }

        float GetDeltaDistance()
        {
            return 0;
        }

        void CompleteAction()
        {
            Debug.Log("[Helper] Tutorial 2 - CompleteAction");
            // The callback is raised before the message is hidden.
            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
