namespace Game.Constants
{
    /// <summary>
    /// Item category, taken from the millions part of an item id minus 10
    /// (GameConveter.ToItemType): ids 10xxxxxx are type 0, 11xxxxxx type 1 and so on.
    /// None stands for "no category" in quest configs.
    /// </summary>
    public enum ItemTypes
    {
        None = -1,
        Destroy = 0,
        Armour = 1,
        Weapon = 2,
        Consumable = 3,
        Constructions = 4,
        Supply = 5,
        Chest = 6,
        Crystals = 7
    }
}
