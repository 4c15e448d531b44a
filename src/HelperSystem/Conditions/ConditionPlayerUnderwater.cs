/*
 * Allows the underwater message when the tutorial is complete, the named scene is active and the
 * message has not been shown, and only while the player controller's swimming component reports
 * Enabled.
 */
using Game.Player;
using HelperSystem.Data;
using Patterns.Portable.Singletons;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerUnderwater : AbstractHelperCondition
    {
        string _sceneName;

        public ConditionPlayerUnderwater(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.PlayerUnderwater;
        }

        public override bool IsAvailable()
        {
            // The swimming check is last, so the player object is read only after the other three
            // checks pass.
            return HelperController.Instance.IsTutorialComplete() &&
                SceneManager.GetActiveScene().name == _sceneName &&
                false == HelperController.Instance.IsShowed(HelperMessageId) && 
                PlayerObject.Instance.Input._controller._swiming.Enabled;
        }
       
    }
}
