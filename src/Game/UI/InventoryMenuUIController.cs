using Patterns.Portable.UI.UIController;

namespace Game.UI
{
    /// <summary>
    /// The inventory screen; its children are the panels shown beside the inventory (chest,
    /// item transfer...).
    /// </summary>
    public class InventoryMenuUIController : UIControllerParent
    {
    }
}
