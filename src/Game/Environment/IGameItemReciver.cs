namespace Game.Environment
{
    /// <summary>
    /// A world object that accepts an item from the inventory (seeds for a plot, feed for an
    /// animal). CheckName tells which item names it takes; ItemMoved is called once one is given.
    /// </summary>
    public interface IGameItemReciver
    {
        string DefautIconName();

        bool CheckName(string itemName);

        void ItemMoved();

        bool IsReciverActive();
    }
}
