/*
 * Converts between numeric item ids, names, item types, tiers, sprites and resource paths. Names
 * and ids are looked up in the balance database's UltimateData rows, while type and tier are read
 * straight from the decimal digits of the id. The remaining helpers work on name strings.
 */
using Game.DataBase;
using Game.DataBase.Classes;
using Patterns.Portable.Singletons;
using Patterns.Portable.SQLiteDatabase;
using UnityEngine;

namespace Game.Constants
{
    internal static class GameConveter
    {
        public static string[] quality = new string[] { "Makeshift", "Skilful" };
        public static string[] tirs = new string[] { "Cane", "Wooden", "Stone" };

        public static string ToName(int id)
        {
            // Only a row with this Id and PropertyName "Name" matches. A miss logs an error and
            // returns null, which ToSprite(int) then passes on.
            var record = DataBaseManager.BalanceDataBase.GetRecord<UltimateData>((data) => data.Id == id && data.PropertyName == "Name");
            if (record == null)
            {
                Debug.LogError("[GameConveter] Id : " + id + " Name Not found");
                return null;
            }
            return record.Value;
        }

        public static int ToId(string name)
        {
            if (string.IsNullOrEmpty(name))
                return -1;

            // Only the text before the first space is looked up, and an empty or unknown name
            // gives -1.
            name = name.Split(' ')[0];
            var record = DataBaseManager.BalanceDataBase.GetRecord<UltimateData>((data) => data.Value == name);
            if (record == null)
            {
                Debug.LogWarning("[GameConveter] Cant Find Name : \"" + name + "\"");
                return -1;
            }
            return record.Id;
        }

        public static ItemTypes ToItemType(int id)
        {
            // The type is the millions part minus 10, e.g. 12034567 gives 12 − 10 = 2. An id of -1
            // from ToId gives 0 − 10 = −10, since integer division rounds toward zero.
            return (ItemTypes)(id / 1000000 - 10);
        }

        public static int ToType(int id)
        {
            int type = id / 1000000 - 10;
            if (type < 0)
                Debug.LogError("[GameConveter] WRONG ID " + id);
            return type;
        }

        public static ItemTypes ToItemType(string name)
        {
            return ToItemType(ToId(name));
        }

        public static int ToItemTypeId(int id)
        {
            return id / 1000000 - 10;
        }

        public static int ToItemTir(int id)
        {
            // The tier is the ten-thousands digit: 12034567 % 100000 = 34567, and 34567 / 10000 =
            // 3. Only a negative id yields a negative tier.
            int tir = Mathf.RoundToInt(id % 100000) / 10000;
            if (tir < 0)
                Debug.LogError("WRONG ID " + id);
            return tir;
        }

        public static Sprite ToSprite(string name)
        {
            return SingletonMono<SpriteManager>.Instance.ToSprite(name);
        }

        public static Sprite ToSprite(int id)
        {
            return ToSprite(ToName(id));
        }

        public static string GetResourcesPath(string objectName)
        {
            string clearName = null;
            string folder = null;
            // The first tier name found anywhere in objectName becomes the folder, e.g.
            // "WoodenBow" gives "Wooden/WoodenBow". With no match, folder stays null and
            // objectName is returned unchanged.
            foreach (string tir in tirs)
            {
                if (objectName.Contains(tir))
                {
                    folder = tir + "/";
                    clearName = objectName.Substring(tir.Length);
                    break;
                }
            }
            if (string.IsNullOrEmpty(clearName))
                clearName = objectName;
            return folder + objectName;
        }

        public static string ClearName(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
                return objectName;

            // Drops as many leading characters as the first contained quality prefix has, e.g.
            // "SkilfulBow" becomes "Bow".
            foreach (string prefix in quality)
            {
                if (objectName.Contains(prefix))
                {
                    objectName = objectName.Substring(prefix.Length);
                    break;
                }
            }
            return objectName;
        }
    }
}
