/*
 * Closing the shop switches back to the game canvas controller, and does nothing when no
 * GameUIManager instance exists.
 */
using Game.UI;
using Patterns.Portable.UI.UIController;

public class ShopCanvasUIController : UIControllerParent
{
    public void CloseShop()
    {
        if (GameUIManager.HasInstance)
        {
            GameUIManager.Instance.SetActiveController<GameCanvasUIController>(active: true);
        }
    }

    
}
