namespace Game.GlobalMap
{
    /// <summary>
    /// How dangerous an island is; IslandInfo.colors holds one colour per value, in this order.
    /// </summary>
    public enum Danger
    {
        Safe = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }
}
