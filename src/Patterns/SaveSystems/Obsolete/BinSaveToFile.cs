/*
 * Keeps a Hashtable of string-keyed values in memory and stores it in a single file using binary
 * serialization. The table is loaded lazily from the file on the first read of CurrentRecords.
 * SetKey, GetKey, DeleteKey and HasKey work only on that in-memory copy, and nothing reaches disk
 * until WriteAll. Loading goes through RestrictedBinder, which limits the types the formatter may
 * create.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Patterns.SaveSystems.Obsolete
{
    public class BinSaveToFile
    {
        public readonly string FilePath;
        public static void DeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch (SerializationException e)
            {
                UnityEngine.Debug.Log("Exeption: " + e.Message);
                throw;
            }
        }

        #region Implementation
        
        public void WriteAll(Hashtable obj = null)
        {
            if (obj == null)
            {
                obj = CurrentRecords;
            }
            // FileMode.Create replaces any existing file, so the written table becomes the whole
            // content.
            FileStream file = new FileStream(FilePath, FileMode.Create);
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                bf.Serialize(file, obj);
            }
            catch (SerializationException e)
            {
                UnityEngine.Debug.Log("Exeption: " + e.Message);
                throw;
            }
            finally
            {
                file.Close();
            }
        }

        
        #endregion

        public Hashtable CurrentRecords {
            get
            {
                // Load returns null for a missing file, and anything deserialized that is not a
                // Hashtable also becomes null here; both cases fall through to a new empty table.
                if (_currentRecords == null)
                {
                    _currentRecords = Load() as Hashtable;
                }
                if (_currentRecords == null)
                {
                    _currentRecords = new Hashtable();
                }
                return _currentRecords;
            }        
        }
        /// <summary>
        /// Cached table; setting it to null makes the next CurrentRecords read reload from the
        /// file.
        /// </summary>
        public Hashtable _currentRecords;

        
        public void SetKey(string key,object value)
        {
            // Removing the key first lets Add overwrite it, because Hashtable.Add throws on an
            // existing key.
            if(CurrentRecords!=null && CurrentRecords.ContainsKey(key))
            {
                CurrentRecords.Remove(key);
            }
            CurrentRecords.Add(key,value);
        }
        public object GetKey(string key)
        {           
            if (CurrentRecords != null)
            {
                // Keys are cast to string during the scan, so the table is expected to hold only
                // string keys; the method returns null both for a missing key and for a stored
                // null.
                foreach (var keyValuePair in CurrentRecords)
                {
                    var pair = (DictionaryEntry)keyValuePair;
                    if ((string)pair.Key == key)
                    {
                        return pair.Value;
                    }
                }
            }
            return null;
        }

        public void DeleteKey(string key)
        {
            if (CurrentRecords != null)
            {
                CurrentRecords.Remove(key);
            }
        }
        public bool HasKey(string key)
        {
            return CurrentRecords.ContainsKey(key);
        }


        public BinSaveToFile(string filePath)
        {
            FilePath = filePath;
        }


        #region 3_Reading

        public Object Load()
        {
            if (!File.Exists(FilePath))
            {              
                return null;
            }
            var file = new FileStream(FilePath, FileMode.OpenOrCreate);
            
            Object data = new Hashtable();
            try
            {
                // A file of zero or one byte yields the empty Hashtable created above instead of
                // being deserialized.
                if (file.Length > 1)
                {
                    var bf = new BinaryFormatter();
                    bf.Binder = new RestrictedBinder();
                    data = bf.Deserialize(file);
                }
            }
            catch (SerializationException e)
            {
                UnityEngine.Debug.LogError("Exeption: " + e.Message);
                throw;
            }
            finally
            {
                file.Close();
            }
            return data;
        }

        /// <summary>
        /// Deserialization accepts only types from this assembly and plain value and collection types from the core library.
        /// </summary>
        private sealed class RestrictedBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from the names in the stream. If it cannot be found or
                // fails IsAllowed, a SerializationException is thrown, which Load logs and
                // rethrows.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so int[] passes and an array of a
                // refused type fails.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (type.Assembly == typeof(BinSaveToFile).Assembly) return true;
                // Outside this assembly, only core-library types qualify, and delegates are
                // refused even there.
                if (type.Assembly != typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.IsGenericType)
                {
                    // Generic types must come from System.Collections.Generic, with every type
                    // argument allowed in turn. For example, List<int> passes, while
                    // Dictionary<string, Action> fails on its delegate argument.
                    if (type.Namespace != "System.Collections.Generic") return false;
                    foreach (var arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg)) return false;
                    }
                    return true;
                }
                // Any other non-generic core type passes only if it is a primitive, an enum, or
                // one of the listed value and collection types.
                return type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) ||
                       type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) ||
                       type == typeof(Guid) || type == typeof(Hashtable) || type == typeof(ArrayList);
            }
        }
        #endregion
    }
}
