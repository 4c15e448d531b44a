/*
 * Allows the first tutorial message once its helper event has arrived, while the game scene or the
 * cutscene scene is loaded, and only if it has not been shown before.
 */
using Game.Cutscene.Cutscene.Custom;
using Game.Player;
using HelperSystem.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Patterns.Portable.Singletons;

namespace HelperSystem.Conditions.Tutorial
{
    public class ConditionTutorialPhase1 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";
        const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase1()
        {
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override bool IsAvailable()
        {
            // GetSceneByName(...).isLoaded accepts either scene even when it is not the active
            // one.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase1) &&
              (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded || SceneManager.GetSceneByName(CUTSCENE_TEMP).isLoaded) &&
                !HelperController.Instance.IsShowed(HelperMessageId);
        }
    }
}
