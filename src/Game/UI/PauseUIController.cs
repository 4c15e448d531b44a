/*
 * Button handlers for the pause screen. Exit saves all data under the global save id, then loads
 * the menu scene asynchronously in single mode. OpenSettings and Play switch the active controller
 * through GameUIManager. Each handler also sends an analytics event with Screen, Pause and the
 * chosen action.
 */
using Patterns.Portable.Singletons;
using Patterns.Portable.UI.UIController;
using Patterns.SaveSystems;
using Services.Analytics;
using Systems.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.UI
{
    public class PauseUIController : UIController
    {
        public void Exit()
        {
            SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
            SceneLoader.Instance.LoadSceneAsync("MenuScene", LoadSceneMode.Single);
            
            AnalyticsService.SendEvent("Screen", "Pause", "Exit");
        }

        public void OpenSettings()
        {
            GameUIManager.Instance.SetActiveController<SettingsUIController>(true);
            
            AnalyticsService.SendEvent("Screen","Pause","Settings");
        }

        
        public void Play()
        {
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(true);
            AnalyticsService.SendEvent("Screen", "Pause", "Play");
        }
    }
}
