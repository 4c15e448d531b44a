/*
 * Describes, once per row type, how that type is stored in SQLite, and converts values between
 * property types and stored forms. Get hands out one shared map per type. The constructor gathers
 * columns from the base class down and picks the key. ToDb yields the value that is written and
 * used as a cache key. FromDb turns a read cell back into a property value and hands text cells to
 * FromText. FromText also parses text values, and it accepts numbers and booleans written as
 * digits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Patterns.Portable.SQLiteDatabase
{
    /// <summary>
    /// How a row class is stored: its table name, its columns (every property with a getter and
    /// a setter of any access, of a storable type, not marked Ignore) and its primary key.
    /// </summary>
    internal sealed class TableMap
    {
        /// <summary>
        /// Shared by every caller and guarded by the lock in Get.
        /// </summary>
        private static readonly Dictionary<Type, TableMap> Maps = new Dictionary<Type, TableMap>();

        public readonly Type Type;
        public readonly string TableName;
        public readonly List<PropertyInfo> Columns = new List<PropertyInfo>();
        public readonly PropertyInfo PrimaryKey;

        public static TableMap Get(Type type)
        {
            TableMap map;
            // The constructor runs inside the lock, so two threads asking for the same type still
            // get one map object.
            lock (Maps)
            {
                if (!Maps.TryGetValue(type, out map))
                {
                    map = new TableMap(type);
                    Maps[type] = map;
                }
            }
            return map;
        }

        private TableMap(Type type)
        {
            Type = type;
            // Only a Table attribute on this exact class counts, because inherit is false; a
            // missing or empty name falls back to the class name.
            var table = (SQLite.TableAttribute)type.GetCustomAttributes(typeof(SQLite.TableAttribute), false).FirstOrDefault();
            TableName = table != null && !string.IsNullOrEmpty(table.Name) ? table.Name : type.Name;

            // Base class columns first; a property redeclared lower down keeps the derived one.
            var chain = new List<Type>();
            // Stops before object and inserts at the front, so a chain C : B : A becomes [A, B,
            // C].
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);

            var byName = new Dictionary<string, int>();
            foreach (var t in chain)
            {
                // DeclaredOnly makes each level yield just its own properties; NonPublic admits
                // private setters.
                foreach (var property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Indexers are skipped, and so is any property lacking a getter or a setter,
                    // since a column is read when writing and set when loading.
                    if (property.GetIndexParameters().Length > 0 || property.GetMethod == null || property.SetMethod == null)
                        continue;
                    if (Attribute.IsDefined(property, typeof(SQLite.IgnoreAttribute), true))
                        continue;
                    if (!IsStorable(property.PropertyType))
                        continue;

                    int index;
                    // A name already seen keeps its slot but takes the derived property. If A
                    // declares Id and Name and B redeclares Name, Columns is [A.Id, B.Name].
                    if (byName.TryGetValue(property.Name, out index))
                    {
                        Columns[index] = property;
                    }
                    else
                    {
                        byName[property.Name] = Columns.Count;
                        Columns.Add(property);
                    }
                }
            }

            // Only the first marked column becomes the key; a second marked one stays an ordinary
            // column, and with none the key stays null.
            PrimaryKey = Columns.FirstOrDefault(p => Attribute.IsDefined(p, typeof(SQLite.PrimaryKeyAttribute), true));
        }

        public object GetKey(object record)
        {
            // Passed through ToDb so an int key 5 becomes the long 5, the same form used for cache
            // keys and SQL parameters.
            return PrimaryKey == null ? null : ToDb(PrimaryKey.GetValue(record));
        }

        public object Create()
        {
            // Passing true allows a non-public parameterless constructor.
            return Activator.CreateInstance(Type, true);
        }

        #region Values

        private static bool IsStorable(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum || type.IsPrimitive || type == typeof(string) || type == typeof(decimal) ||
                   type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]);
        }

        public static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return "float";
            if (type == typeof(string) || type == typeof(Guid))
                return "varchar";
            if (type == typeof(byte[]))
                return "blob";
            // Integers, booleans, enums, chars, dates and spans all land here, which matches ToDb
            // turning them into longs.
            return "integer";
        }

        /// <summary>
        /// The stored form of a value: null, long, double, string or byte[]. Dates and spans are
        /// stored as ticks, enums and booleans as integers.
        /// </summary>
        public static object ToDb(object value)
        {
            if (value == null)
                return null;
            if (value is string || value is byte[])
                return value;
            if (value is bool)
                return (bool)value ? 1L : 0L;
            if (value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is DateTime)
                return ((DateTime)value).Ticks;
            if (value is TimeSpan)
                return ((TimeSpan)value).Ticks;
            if (value is Guid)
                return value.ToString();
            // A decimal is stored through double, so it keeps only double precision.
            if (value is float || value is double || value is decimal)
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            // Stored as its code, e.g. 'A' becomes 65.
            if (value is char)
                return (long)(char)value;
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts a stored value (or a value written as text) back to the property type.
        /// </summary>
        public static object FromDb(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null || value is DBNull)
                return underlying != null || !type.IsValueType ? null : Activator.CreateInstance(type);
            type = underlying ?? type;

            var text = value as string;
            if (type == typeof(string))
                return text ?? Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(byte[]))
                return value as byte[];
            // A text cell in a typed column is parsed, so "12" stored in an integer column still
            // loads as 12.
            if (text != null)
                return FromText(text, type);

            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(bool))
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(DateTime))
                return new DateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(TimeSpan))
                return new TimeSpan(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(char))
                return (char)Convert.ToInt64(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static object FromText(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                // For a Nullable type, empty text means null; for a plain type it falls through to
                // the checks below.
                if (string.IsNullOrEmpty(text))
                    return null;
                type = underlying;
            }
            if (type == typeof(string))
                return text;
            // The trim comes after the string case, so string values keep their spaces.
            text = text.Trim();
            if (type.IsEnum)
            {
                long number;
                // An enum is accepted as its number or as its name in any letter case.
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return Enum.ToObject(type, number);
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(bool))
            {
                if (text == "1") return true;
                // Empty text reads as false; other text goes to bool.Parse, which accepts "true"
                // in any case and throws on anything else.
                if (text == "0" || text.Length == 0) return false;
                return bool.Parse(text);
            }
            if (type == typeof(DateTime))
            {
                long ticks;
                // Digits are read as ticks, the form ToDb writes; any other text is parsed as a
                // date string that keeps its kind.
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
                    return new DateTime(ticks);
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(TimeSpan))
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Guid))
                return Guid.Parse(text);
            // Empty text in a number column gives the type's default, 0, instead of a parse error.
            if (text.Length == 0)
                return Activator.CreateInstance(type);
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            // Whole-number columns may hold "12.0" when written by a spreadsheet.
            double whole;
            // Round uses banker's rounding, so "12.0" gives 12 but "2.5" gives 2.
            if (text.Contains(".") && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out whole))
                return Convert.ChangeType(Math.Round(whole), type, CultureInfo.InvariantCulture);
            // Non-numeric or out-of-range text throws here, e.g. "300" for a byte column.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
