using Patterns.Portable.UI.Buttons;
using Patterns.Portable.UI.UIController;

namespace Game.UI
{
    /// <summary>
    /// The HUD's menu buttons; Craft shows how many recipes are ready.
    /// </summary>
    public class HudMenuUIContoller : UIController
    {
        public GameButtonIndicator Craft;
    }
}
