/*
 * Allows the second tutorial message once its helper event has arrived, while either the game
 * scene or the cutscene scene is loaded, and only before it has been shown.
 */
using Game.Cutscene.Cutscene.Custom;
using Game.Player;
using Game.UI;
using HelperSystem.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Patterns.Portable.Singletons;

namespace HelperSystem.Conditions.Tutorial
{
    public class ConditionTutorialPhase2 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";

        public ConditionTutorialPhase2()
        {
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override bool IsAvailable()
        {
            // The event check runs first, so scene state is read only after the event has arrived.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase2) &&
                (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded || SceneManager.GetSceneByName("NewGameCutscene").isLoaded) &&
                false == HelperController.Instance.IsShowed(HelperMessageId);
        }
    }
}
