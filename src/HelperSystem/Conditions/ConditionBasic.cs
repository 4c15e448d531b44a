/*
 * Allows a message only when the named scene is active, the tutorial is complete, the message has
 * not been shown yet and every listed helper event has been received.
 */
using HelperSystem.Data;
using UnityEngine;
using Patterns.Portable.Singletons;
using UnityEngine.SceneManagement;
using System.Linq;

namespace HelperSystem.Conditions
{
    public class ConditionBasic : AbstractHelperCondition
    {
        string _sceneName;
        HelperEventType[] _eventsType;

        public ConditionBasic(HelperMessageType message, string sceneName, params HelperEventType[] eventType)
        {
            _messageType = message;
            _sceneName = sceneName;
            _eventsType = eventType;
        }

        public override bool IsAvailable()
        {
            // All returns true for an empty array, so with no events passed only the first three
            // checks apply. The && chain stops at the first check that is false.
            return SceneManager.GetActiveScene().name == _sceneName &&
                HelperController.Instance.IsTutorialComplete() &&
                false == HelperController.Instance.IsShowed(HelperMessageId) &&
                _eventsType.All(x => HelperController.Instance.EventListener.IsRecieved(x));
        }
    }
}
