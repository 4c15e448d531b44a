namespace Game.Constants
{
    /// <summary>
    /// Equipment slot an item goes to; each slot holds at most one item.
    /// </summary>
    public enum EquipReference
    {
        Weapon = 0,
        Supply = 1,
        Body = 2,
        Backpack = 3
    }
}
