using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SQLite;
using UnityEngine;

namespace Patterns.Portable.SQLiteDatabase
{
    /// <summary>
    /// One SQLite file in persistentDataPath with a record cache per table. The first read of a
    /// table loads all its rows; later reads return the same objects, so a record a caller changed
    /// is the one later reads return. Writes go to the file and the cache together; DeleteCache
    /// drops a table's cache so the next read loads the file again. A record keeps the key it was
    /// loaded or written with, so a write after its key changed moves the row.
    /// </summary>
    public class UltimateDataService
    {
        private sealed class TableCache
        {
            public readonly List<object> Items = new List<object>();
            public readonly Dictionary<object, object> KeyOf = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            public readonly Dictionary<object, object> ByKey = new Dictionary<object, object>();

            public void Add(object record, object key)
            {
                Items.Add(record);
                KeyOf[record] = key;
                if (key != null)
                    ByKey[key] = record;
            }

            public void Remove(object record)
            {
                object key;
                if (KeyOf.TryGetValue(record, out key))
                {
                    KeyOf.Remove(record);
                    object owner;
                    if (key != null && ByKey.TryGetValue(key, out owner) && ReferenceEquals(owner, record))
                        ByKey.Remove(key);
                }
                // By reference: rows may override Equals.
                var index = Items.FindIndex(x => ReferenceEquals(x, record));
                if (index >= 0)
                    Items.RemoveAt(index);
            }
        }

        private readonly string _name;
        private readonly bool _readOnly;
        private SQLiteConnection _connection;
        private readonly Dictionary<Type, TableCache> _tables = new Dictionary<Type, TableCache>();
        private readonly Dictionary<Type, List<object>> _ultimateRecords = new Dictionary<Type, List<object>>();

        /// <param name="dbName">File name inside persistentDataPath.</param>
        /// <param name="readOnly">Balance data: opened read-only and never created.</param>
        public UltimateDataService(string dbName, bool readOnly)
        {
            _name = dbName;
            _readOnly = readOnly;
            Initialzie();
        }

        public static string GetPath(string dbName)
        {
            return Application.persistentDataPath + "/" + dbName;
        }

        public string Path => GetPath(_name);

        #region Session

        /// <summary>
        /// Opens the file when it is not open yet. A read-only file that does not exist is not
        /// created: reads then find no rows, and the next call tries again.
        /// </summary>
        public void Initialzie()
        {
            if (_connection != null)
                return;

            var path = Path;
            if (_readOnly)
            {
                if (!File.Exists(path))
                {
                    Debug.LogError("[UltimateDataService] Database not found: " + path);
                    return;
                }
                _connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.FullMutex);
            }
            else
            {
                var directory = System.IO.Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                _connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
            }
        }

        private SQLiteConnection Connection
        {
            get
            {
                Initialzie();
                return _connection;
            }
        }

        /// <summary>
        /// True when no transaction is open.
        /// </summary>
        public bool CanBegin => _connection == null || !_connection.IsInTransaction;

        /// <summary>
        /// Opens a transaction; the writes that follow are kept until End.
        /// </summary>
        public void Begin()
        {
            var connection = Connection;
            if (connection != null && !connection.IsInTransaction)
                connection.BeginTransaction();
        }

        /// <summary>
        /// Commits the open transaction, if any.
        /// </summary>
        public void End()
        {
            if (_connection != null && _connection.IsInTransaction)
                _connection.Commit();
        }

        /// <summary>
        /// Runs action in a transaction (a savepoint inside an open one); an exception rolls it
        /// back, drops the caches and is thrown on.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            var connection = Connection;
            if (connection == null)
            {
                action();
                return;
            }
            try
            {
                connection.RunInTransaction(action);
            }
            catch
            {
                DeleteCache();
                throw;
            }
        }

        /// <summary>
        /// Commits and closes the file; the next call opens it again.
        /// </summary>
        public void Close()
        {
            if (_connection == null)
                return;
            End();
            _connection.Close();
            _connection = null;
            DeleteCache();
        }

        #endregion

        #region Tables

        /// <summary>
        /// Creates the table if missing and adds the columns it lacks.
        /// </summary>
        public void CreateTable<T>()
        {
            CreateTable(TableMap.Get(typeof(T)));
        }

        private void CreateTable(TableMap map)
        {
            var connection = Connection;
            if (connection == null)
                return;

            var columns = map.Columns.Select(c =>
                Quote(c.Name) + " " + TableMap.SqlType(c.PropertyType) + (c == map.PrimaryKey ? " primary key not null" : ""));
            connection.Execute("create table if not exists " + Quote(map.TableName) + " (" + string.Join(", ", columns) + ")");

            var existing = new HashSet<string>(connection.GetTableInfo(map.TableName).Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
            foreach (var column in map.Columns.Where(c => !existing.Contains(c.Name)))
                connection.Execute("alter table " + Quote(map.TableName) + " add column " + Quote(column.Name) + " " + TableMap.SqlType(column.PropertyType));
        }

        public bool IsTableExist<T>()
        {
            return IsTableExist(TableMap.Get(typeof(T)).TableName);
        }

        private bool IsTableExist(string tableName)
        {
            var connection = Connection;
            return connection != null &&
                   connection.ExecuteScalar<int>("select count(*) from sqlite_master where type = 'table' and name = ?", tableName) > 0;
        }

        public bool IsColumnExist<T>(string column)
        {
            var connection = Connection;
            var map = TableMap.Get(typeof(T));
            return connection != null &&
                   connection.GetTableInfo(map.TableName).Any(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
        }

        public void DropTable<T>()
        {
            var map = TableMap.Get(typeof(T));
            var connection = Connection;
            if (connection != null)
                connection.Execute("drop table if exists " + Quote(map.TableName));
            DropCache(map.Type);
        }

        /// <summary>
        /// Drops the table and creates it again empty with the current columns.
        /// </summary>
        public void FormatTable<T>()
        {
            DropTable<T>();
            CreateTable<T>();
        }

        #endregion

        #region Cache

        /// <summary>
        /// Forgets the cached records of T (table rows and assembled records); the next read loads
        /// them from the file.
        /// </summary>
        public void DeleteCache<T>()
        {
            DropCache(typeof(T));
        }

        public void DeleteCache()
        {
            _tables.Clear();
            _ultimateRecords.Clear();
        }

        private void DropCache(Type type)
        {
            _tables.Remove(type);
            _ultimateRecords.Remove(type);
        }

        private TableCache Cache(TableMap map)
        {
            TableCache cache;
            if (_tables.TryGetValue(map.Type, out cache))
                return cache;

            cache = new TableCache();
            var connection = Connection;
            if (connection == null)
                return cache; // not kept: the file may appear later

            if (!IsTableExist(map.TableName))
            {
                if (_readOnly)
                {
                    Debug.LogError("[UltimateDataService] " + _name + " has no table " + map.TableName);
                    _tables[map.Type] = cache;
                    return cache;
                }
                CreateTable(map);
            }

            Load(connection, map, cache);
            _tables[map.Type] = cache;
            return cache;
        }

        private static void Load(SQLiteConnection connection, TableMap map, TableCache cache)
        {
            var statement = SQLite3.Prepare2(connection.Handle, "select rowid as \"__rowid\", * from " + Quote(map.TableName));
            try
            {
                var count = SQLite3.ColumnCount(statement);
                var properties = new System.Reflection.PropertyInfo[count];
                for (int i = 1; i < count; i++)
                {
                    var columnName = SQLite3.ColumnName16(statement, i);
                    properties[i] = map.Columns.FirstOrDefault(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
                }

                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    var record = map.Create();
                    for (int i = 1; i < count; i++)
                    {
                        if (properties[i] == null)
                            continue;
                        var raw = ReadValue(statement, i);
                        try
                        {
                            properties[i].SetValue(record, TableMap.FromDb(raw, properties[i].PropertyType));
                        }
                        catch (Exception e)
                        {
                            var error = e.InnerException ?? e;
                            Debug.LogWarning("[UltimateDataService] " + map.TableName + "." + properties[i].Name + " = " + raw + " : " + error.Message);
                        }
                    }
                    var key = map.PrimaryKey != null ? map.GetKey(record) : SQLite3.ColumnInt64(statement, 0);
                    cache.Add(record, key);
                }
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
        }

        private static object ReadValue(SQLitePCL.sqlite3_stmt statement, int index)
        {
            switch (SQLite3.ColumnType(statement, index))
            {
                case SQLite3.ColType.Integer: return SQLite3.ColumnInt64(statement, index);
                case SQLite3.ColType.Float: return SQLite3.ColumnDouble(statement, index);
                case SQLite3.ColType.Text: return SQLite3.ColumnString(statement, index);
                case SQLite3.ColType.Blob: return SQLite3.ColumnByteArray(statement, index);
                default: return null;
            }
        }

        #endregion

        #region Reading

        /// <summary>
        /// All cached records of T in a new list (the records themselves are shared).
        /// </summary>
        public List<T> Table<T>()
        {
            return Cache(TableMap.Get(typeof(T))).Items.Cast<T>().ToList();
        }

        public T GetRecord<T>(Func<T, bool> predicate)
        {
            foreach (var item in Cache(TableMap.Get(typeof(T))).Items)
            {
                var record = (T)item;
                if (predicate == null || predicate(record))
                    return record;
            }
            return default(T);
        }

        public T[] GetRecords<T>(Func<T, bool> predicate)
        {
            var items = Cache(TableMap.Get(typeof(T))).Items.Cast<T>();
            return (predicate == null ? items : items.Where(predicate)).ToArray();
        }

        /// <summary>
        /// The cached record of T with this primary key, or default.
        /// </summary>
        public T Find<T>(object primaryKey)
        {
            object record;
            return Cache(TableMap.Get(typeof(T))).ByKey.TryGetValue(TableMap.ToDb(primaryKey), out record) ? (T)record : default(T);
        }

        /// <summary>
        /// First record of T read from table TTable: TTable's own rows when it is T, or records
        /// assembled from UltimateData rows.
        /// </summary>
        public T GetRecord<T, TTable>(Func<T, bool> predicate)
        {
            if (typeof(T) == typeof(TTable))
                return GetRecord(predicate);
            return Assembled<T, TTable>().Cast<T>().FirstOrDefault(x => predicate == null || predicate(x));
        }

        public T[] GetRecords<T, TTable>(Func<T, bool> predicate)
        {
            if (typeof(T) == typeof(TTable))
                return GetRecords(predicate);
            var items = Assembled<T, TTable>().Cast<T>();
            return (predicate == null ? items : items.Where(predicate)).ToArray();
        }

        /// <summary>
        /// The record of T with this id, assembled from the UltimateData rows of that id (each
        /// row sets the property named PropertyName to Value); default when there are no rows or
        /// predicate refuses it.
        /// </summary>
        public T GetUltimateRecord<T, TTable>(int id, Func<T, bool> predicate)
        {
            if (typeof(T) == typeof(TTable))
                return GetRecord(predicate);
            var idProperty = typeof(T).GetProperty("Id");
            foreach (var item in Assembled<T, TTable>())
            {
                if (idProperty != null && !Equals(idProperty.GetValue(item), id))
                    continue;
                var record = (T)item;
                if (predicate == null || predicate(record))
                    return record;
            }
            return default(T);
        }

        private List<object> Assembled<T, TTable>()
        {
            if (typeof(TTable) != typeof(UltimateData))
                throw new NotSupportedException("[UltimateDataService] Cannot read " + typeof(T).Name + " from " + typeof(TTable).Name);

            List<object> records;
            if (_ultimateRecords.TryGetValue(typeof(T), out records))
                return records;

            records = new List<object>();
            var rows = Cache(TableMap.Get(typeof(UltimateData))).Items.Cast<UltimateData>();
            var idProperty = typeof(T).GetProperty("Id");
            foreach (var group in rows.GroupBy(r => r.Id))
            {
                var record = Activator.CreateInstance(typeof(T), true);
                if (idProperty != null && idProperty.CanWrite)
                    idProperty.SetValue(record, TableMap.FromDb((long)group.Key, idProperty.PropertyType));
                foreach (var row in group)
                    SetProperty(record, row);
                records.Add(record);
            }

            if (_connection != null)
                _ultimateRecords[typeof(T)] = records;
            return records;
        }

        private static void SetProperty(object record, UltimateData row)
        {
            if (string.IsNullOrEmpty(row.PropertyName))
                return;
            var property = record.GetType().GetProperty(row.PropertyName,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.IgnoreCase);
            if (property == null || property.SetMethod == null)
                return;
            try
            {
                property.SetValue(record, TableMap.FromText(row.Value ?? string.Empty, property.PropertyType));
            }
            catch (Exception e)
            {
                Debug.LogError("[UltimateDataService] " + record.GetType().Name + " " + row.Id + "." + row.PropertyName +
                               " = \"" + row.Value + "\" : " + e.Message);
            }
        }

        #endregion

        #region Writing

        /// <summary>
        /// Stores the record: a row with the same key is replaced. replace also takes the place of
        /// another cached object with that key (it always does; the flag is kept for callers).
        /// </summary>
        public void WriteSingle<T>(T record, bool replace = false)
        {
            if (record == null)
                return;
            WriteOne(record);
        }

        public void Write<T>(IEnumerable<T> records, bool replace = false)
        {
            WriteMany(records);
        }

        public void UpdateSingle<T>(T record)
        {
            if (record == null)
                return;
            WriteOne(record);
        }

        public void Update<T>(IEnumerable<T> records)
        {
            WriteMany(records);
        }

        /// <summary>
        /// Replaces every row of the table with these records.
        /// </summary>
        public void Rewrite<T>(IEnumerable<T> records)
        {
            var list = records.Cast<object>().Where(r => r != null).ToList();
            var map = TableMap.Get(typeof(T));
            RunInTransaction(() =>
            {
                var connection = Connection;
                if (connection == null)
                    return;
                CreateTable(map);
                connection.Execute("delete from " + Quote(map.TableName));
                var cache = new TableCache();
                _tables[map.Type] = cache;
                foreach (var record in list)
                    WriteOne(record);
            });
        }

        /// <summary>
        /// Deletes the record's row (a list or array deletes each of its records).
        /// </summary>
        public void Delete<T>(T record)
        {
            if (record == null)
                return;
            var many = record as IEnumerable;
            if (many != null && !(record is string))
            {
                var list = many.Cast<object>().Where(r => r != null).ToList();
                if (list.Count > 0)
                    RunInTransaction(() => list.ForEach(DeleteOne));
                return;
            }
            DeleteOne(record);
        }

        private void WriteMany<T>(IEnumerable<T> records)
        {
            if (records == null)
                return;
            var list = records.Cast<object>().Where(r => r != null).ToList();
            if (list.Count > 0)
                RunInTransaction(() => list.ForEach(WriteOne));
        }

        /// <summary>
        /// What a write or delete of record needs: its table, its cache, the open connection, and the key it
        /// was stored under if read or written before. False when the file is read-only or not open.
        /// </summary>
        private bool Prepare(object record, out TableMap map, out TableCache cache, out SQLiteConnection connection,
            out object oldKey, out bool tracked)
        {
            map = null; cache = null; connection = null; oldKey = null; tracked = false;
            if (_readOnly)
            {
                Debug.LogError("[UltimateDataService] " + _name + " is read-only");
                return false;
            }
            map = TableMap.Get(record.GetType());
            cache = Cache(map);
            connection = Connection;
            if (connection == null)
                return false;
            tracked = cache.KeyOf.TryGetValue(record, out oldKey);
            return true;
        }

        private void WriteOne(object record)
        {
            TableMap map; TableCache cache; SQLiteConnection connection; object oldKey; bool tracked;
            if (!Prepare(record, out map, out cache, out connection, out oldKey, out tracked))
                return;
            var values = map.Columns.Select(c => TableMap.ToDb(c.GetValue(record))).ToArray();
            var names = string.Join(", ", map.Columns.Select(c => Quote(c.Name)));

            if (map.PrimaryKey == null)
            {
                if (tracked)
                {
                    var set = string.Join(", ", map.Columns.Select(c => Quote(c.Name) + " = ?"));
                    connection.Execute("update " + Quote(map.TableName) + " set " + set + " where rowid = ?", values.Concat(new[] { oldKey }).ToArray());
                }
                else
                {
                    connection.Execute("insert into " + Quote(map.TableName) + " (" + names + ") values (" + Marks(values.Length) + ")", values);
                    cache.Add(record, connection.ExecuteScalar<long>("select last_insert_rowid()"));
                }
                return;
            }

            var key = map.GetKey(record);
            if (key == null)
            {
                Debug.LogError("[UltimateDataService] " + map.TableName + " record without key: " + record);
                return;
            }

            // The record was stored under another key: move the row.
            if (tracked && oldKey != null && !oldKey.Equals(key))
            {
                DeleteRow(connection, map, oldKey);
                cache.Remove(record);
                tracked = false;
            }

            connection.Execute("insert or replace into " + Quote(map.TableName) + " (" + names + ") values (" + Marks(values.Length) + ")", values);

            object owner;
            if (cache.ByKey.TryGetValue(key, out owner) && !ReferenceEquals(owner, record))
                cache.Remove(owner);
            if (!tracked)
                cache.Add(record, key);
        }

        private void DeleteOne(object record)
        {
            TableMap map; TableCache cache; SQLiteConnection connection; object oldKey; bool tracked;
            if (!Prepare(record, out map, out cache, out connection, out oldKey, out tracked))
                return;

            if (map.PrimaryKey == null)
            {
                if (!tracked)
                {
                    Debug.LogWarning("[UltimateDataService] " + map.TableName + " has no key: only a read record can be deleted");
                    return;
                }
                connection.Execute("delete from " + Quote(map.TableName) + " where rowid = ?", oldKey);
                cache.Remove(record);
                return;
            }

            var key = map.GetKey(record);
            foreach (var k in new[] { oldKey, key }.Where(k => k != null).Distinct())
            {
                DeleteRow(connection, map, k);
                object owner;
                if (cache.ByKey.TryGetValue(k, out owner))
                    cache.Remove(owner);
            }
            if (tracked)
                cache.Remove(record);
        }

        private static void DeleteRow(SQLiteConnection connection, TableMap map, object key)
        {
            connection.Execute("delete from " + Quote(map.TableName) + " where " + Quote(map.PrimaryKey.Name) + " = ?", key);
        }

        #endregion

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string Marks(int count)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < count; i++)
                builder.Append(i == 0 ? "?" : ", ?");
            return builder.ToString();
        }
    }
}
