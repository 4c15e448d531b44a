using Game.UI.Player;
using Patterns.Portable.UI.UIController;

namespace Game.UI
{
    /// <summary>
    /// The in-game canvas: the HUD menus and the player's touch controls.
    /// </summary>
    public class GameCanvasUIController : UIControllerParent
    {
        public UnityEngine.GameObject Hud;
        public PlayerControllsUIController UserControlls;
    }
}
