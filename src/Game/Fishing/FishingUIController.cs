/*
 * Parent panel for the fishing UI. Its title text can be changed in chained calls and is skipped
 * when unassigned. Cancel ends the session through FishingSystem.Break, which neither reports a
 * result nor grants a drop.
 */
using Patterns.Portable.UI.UIController;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Fishing
{
    public class FishingUIController : UIControllerParent
    {
        [Header("Pull")]
        [SerializeField]
        private UIController _panelPull;

        [Header("Swipe")]
        [SerializeField]
        private UIController _panelSwipe;

        [Header("Skip button:")]
        [SerializeField]
        private GameObject _breakButton;

        public Text Title;

        /// <summary>
        /// Returns itself so it can follow SetActiveController in one expression.
        /// </summary>
        public FishingUIController SetTitle(string str)
        {
            if (Title)
            {
                Title.text = str;
            }

            return this;
        }

        public void Cancel()
        {
            FishingSystem.Instance.Break();
        }
    }
}
