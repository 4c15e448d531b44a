/*
 * Allows the third tutorial message when the active scene is the game or cutscene scene, the
 * message has not been shown and its helper event has arrived.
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
    public class ConditionTutorialPhase3 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";
        const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase3()
        {
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override bool IsAvailable()
        {
            // Unlike the first two phases, this compares only the active scene's name, so a game
            // scene that is loaded but not active does not count.
            var scene = SceneManager.GetActiveScene().name;
            return (scene == GAME_SCENE_NAME || scene == CUTSCENE_TEMP) &&
                   false == HelperController.Instance.IsShowed(HelperMessageId) &&
                   HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase3);
        }
    }
}
