namespace Game.BuildSystem.Matrix
{
    /// <summary>
    /// A grid element together with its position in the grid.
    /// </summary>
    [System.Serializable]
    public class Pair<TKey, TValue>
    {
        public TKey key;
        public TValue value;
    }
}
