using System;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace Patterns.Portable.SQLiteDatabase.DatabasePrefs
{
    /// <summary>
    /// Key/value saves, like PlayerPrefs, kept as UltimateKeyValue rows of the database that
    /// PrefsDatabase points at (the current save slot's database). Numbers, booleans and enums are
    /// stored as invariant text, dates in round-trip form, other objects as JSON.
    /// </summary>
    public static class DataBasePrefs
    {
        private static UltimateDataService _prefsDatabase;

        /// <summary>
        /// The slot database; until DataBaseManager has pointed it anywhere, the slot database is
        /// opened through DataBaseManager.
        /// </summary>
        public static UltimateDataService PrefsDatabase
        {
            get { return _prefsDatabase ?? Game.DataBase.DataBaseManager.GameDataBase; }
            set { _prefsDatabase = value; }
        }

        private static bool IsReady(string action, string key)
        {
            if (PrefsDatabase != null)
                return true;
            Debug.LogWarning("[DataBasePrefs] No database for " + action + " \"" + key + "\"");
            return false;
        }

        public static bool HasKey(string key)
        {
            return IsReady("HasKey", key) && PrefsDatabase.Find<UltimateKeyValue>(key) != null;
        }

        public static void WriteKey<T>(string key, T value)
        {
            if (!IsReady("WriteKey", key))
                return;
            var record = PrefsDatabase.Find<UltimateKeyValue>(key) ?? new UltimateKeyValue(key, null);
            record.Value = ToText(value);
            PrefsDatabase.WriteSingle(record);
        }

        /// <summary>
        /// The stored value as T, or default(T) when the key is missing or does not convert.
        /// </summary>
        public static T GetKey<T>(string key)
        {
            if (!IsReady("GetKey", key))
                return default(T);
            var record = PrefsDatabase.Find<UltimateKeyValue>(key);
            if (record == null || record.Value == null)
                return default(T);
            try
            {
                return (T)FromText(record.Value, typeof(T));
            }
            catch (Exception e)
            {
                Debug.LogError("[DataBasePrefs] Key \"" + key + "\" is not " + typeof(T).Name + ": " + e.Message);
                return default(T);
            }
        }

        public static void DeleteKey(string key)
        {
            if (!IsReady("DeleteKey", key))
                return;
            var record = PrefsDatabase.Find<UltimateKeyValue>(key);
            if (record != null)
                PrefsDatabase.Delete(record);
        }

        private static string ToText(object value)
        {
            if (value == null)
                return null;
            if (value is string)
                return (string)value;
            if (value is DateTime)
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is Enum)
                return value.ToString();
            if (value is IConvertible)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return JsonConvert.SerializeObject(value);
        }

        private static object FromText(string text, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(string))
                return text;
            if (underlying == typeof(object))
                return text;
            if (underlying.IsEnum || underlying.IsPrimitive || underlying == typeof(decimal) ||
                underlying == typeof(DateTime) || underlying == typeof(TimeSpan) || underlying == typeof(Guid))
                return TableMap.FromText(text, type);
            return JsonConvert.DeserializeObject(text, type);
        }
    }
}
