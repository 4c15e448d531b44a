namespace Patterns.Portable.SQLiteDatabase
{
    /// <summary>
    /// One property of one balance entry: the entry Id, the property name and its value as text.
    /// An entry of any type is the set of rows sharing its Id (see GetUltimateRecord).
    /// </summary>
    public class UltimateData
    {
        public int Id { get; set; }

        public string PropertyName { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return string.Format("[UltimateData Id {0}, {1} = {2}]", Id, PropertyName, Value);
        }
    }
}
