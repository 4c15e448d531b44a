namespace Patterns.Portable.SQLiteDatabase
{
    /// <summary>
    /// A saved key with its value as text (see DataBasePrefs).
    /// </summary>
    public class UltimateKeyValue
    {
        public UltimateKeyValue()
        {
        }

        public UltimateKeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
