using System;
using Patterns.Portable.UI.UIController;

namespace Game.Character.PersonEquip
{
    /// <summary>
    /// The equipment panel, which shows the player's figure ("superman") in its equipment. While
    /// the panel is on screen OnSupermanSetActive(true) tells the preview camera to render it;
    /// hiding the panel sends false.
    /// </summary>
    public class EquipSystemUIController : UIController
    {
        public static event Action<bool> OnSupermanSetActive;

        protected override void OnEnable()
        {
            base.OnEnable();
            RaiseSupermanSetActive(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RaiseSupermanSetActive(false);
        }

        private static void RaiseSupermanSetActive(bool state)
        {
            var handler = OnSupermanSetActive;
            if (handler != null)
                handler(state);
        }
    }
}
