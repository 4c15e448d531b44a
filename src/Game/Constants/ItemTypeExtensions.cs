namespace Game.Constants
{
    /// <summary>
    /// The item category of an item id, for code outside the Game namespaces that imports
    /// Game.Constants (inside them Game.GameConveterExtensions is found first).
    /// </summary>
    public static class ItemTypeExtensions
    {
        public static ItemTypes ToItemType(this int id) => GameConveter.ToItemType(id);
    }
}
