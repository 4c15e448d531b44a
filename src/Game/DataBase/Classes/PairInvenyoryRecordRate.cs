namespace Game.DataBase.Classes
{
    /// <summary>
    /// An item a source can drop and the chance (0..1) that it does.
    /// </summary>
    [System.Serializable]
    public class PairInvenyoryRecordRate
    {
        public ItemRecord record;
        public float rate;
    }
}
