using System;

namespace Patterns.Portable.SQLiteDatabase
{
    /// <summary>
    /// The column that identifies a row; writes replace the row with the same key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute
    {
    }

    /// <summary>
    /// A property that is not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : SQLite.IgnoreAttribute
    {
    }

    /// <summary>
    /// The table name of a row class; without it the class name is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : SQLite.TableAttribute
    {
        public TableAttribute(string _name) : base(_name)
        {
        }
    }
}
