using Patterns.Portable.UI.UIController;

namespace Game.UI.Craft
{
    /// <summary>
    /// The crafting screen of the player canvas (opened from a workbench); its children are the
    /// recipe list and the craft panel.
    /// </summary>
    public class CraftingMenuUIController : UIControllerParent
    {
    }
}
