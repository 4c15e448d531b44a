/*
 * Narrows ConditionBasic to moments when the game canvas is active in the hierarchy and the player
 * canvas is not.
 */
using Game.UI;
using Game.UI.Player;
using HelperSystem.Data;
using UnityEngine;

namespace HelperSystem.Conditions
{
    public class ConditionNoInterface : ConditionBasic
    {
        public ConditionNoInterface(HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true) 
            : base (message, sceneName, eventType)
        { }

        public override bool IsAvailable()
        {
            // The base checks run first, and the null check on GameUIManager.Instance comes before
            // the controller lookups that follow it.
            return base.IsAvailable() && 
                GameUIManager.Instance != null &&
                GameUIManager.Instance.GetController<GameCanvasUIController>().gameObject.activeInHierarchy &&
                false == GameUIManager.Instance.GetController<PlayerCanvasUIController>().gameObject.activeInHierarchy;
        }
    }
}
