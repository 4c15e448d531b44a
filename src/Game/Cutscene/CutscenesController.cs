/*
 * Loads the NewGameCutscene scene on top of the current one when a player starts on a new game. It
 * subscribes to PlayerObject.OnPlayerStart only while enabled, so a disabled controller ignores
 * player starts.
 */
using Game.GameOver;
using Patterns.Portable.UI.UIController;
using Patterns.SaveSystems;
using Patterns.Portable.Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Cutscene
{
    public class CutscenesController : SingletonMono<CutscenesController>
    {
        private AbstractCutscene _currentCutscene;

        private void OnEnable()
        {
            Player.PlayerObject.OnPlayerStart += OnPlayerStartHandler;
        }

        private void OnDisable()
        {
            Player.PlayerObject.OnPlayerStart -= OnPlayerStartHandler;
        }

        private void OnPlayerStartHandler()
        {
            if (SaveController.IsNewGame)
            {
                SceneManager.LoadScene("NewGameCutscene", LoadSceneMode.Additive);
            }
        }
       
    }
}
