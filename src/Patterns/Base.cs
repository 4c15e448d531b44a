using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace Patterns
{
    /// <summary>
    /// Shared helpers: downloads, files, rounding, layers, vector text and XML.
    /// </summary>
    public static class Base
    {
        public enum SaveMode
        {
            Rewrite,
            Append
        }

        #region Download

        /// <summary>
        /// Downloads url as text. Progress gets 0..1 while loading; on failure only error is
        /// called, on success only data.
        /// </summary>
        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<string> data)
        {
            return Load(url, progress, error, www => data?.Invoke(www.text));
        }

        /// <summary>
        /// Downloads url as raw bytes, unchanged.
        /// </summary>
        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<byte[]> data)
        {
            return Load(url, progress, error, www => data?.Invoke(www.bytes));
        }

        private static IEnumerator Load(string url, Action<float> progress, Action<string> error, Action<WWW> done)
        {
            var www = new WWW(url);
            while (!www.isDone)
            {
                progress?.Invoke(www.progress);
                yield return null;
            }
            progress?.Invoke(1f);

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("[Base] WWWLoad " + url + " : " + www.error);
                error?.Invoke(www.error);
            }
            else
            {
                done(www);
            }
            www.Dispose();
        }

        #endregion

        #region Files

        /// <summary>
        /// The file's text, or null when there is no such file.
        /// </summary>
        public static string LoadFile(string path)
        {
            if (!File.Exists(path))
                return null;
            return File.ReadAllText(path);
        }

        public static void SaveFile(byte[] data, string path, SaveMode mode)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);

            if (mode == SaveMode.Append)
            {
                using (var stream = new FileStream(path, FileMode.Append, FileAccess.Write))
                    stream.Write(data, 0, data.Length);
            }
            else
            {
                File.WriteAllBytes(path, data);
            }
        }

        #endregion

        #region Math

        /// <summary>
        /// Rounds to the nearest multiple of step: Round(1.234f, 0.01f) gives 1.23.
        /// </summary>
        public static float Round(float value, float step)
        {
            if (step == 0)
                return value;
            return (float)Math.Round(Math.Round(value / step) * step, 6);
        }

        public static Vector3 Round(this Vector3 value, float step)
        {
            return new Vector3(Round(value.x, step), Round(value.y, step), Round(value.z, step));
        }

        /// <summary>
        /// Keeps each component of value between root and root + size.
        /// </summary>
        public static Vector3 Clamp(Vector3 value, Vector3 root, Vector3 size)
        {
            var max = root + size;
            return new Vector3(
                Mathf.Clamp(value.x, Mathf.Min(root.x, max.x), Mathf.Max(root.x, max.x)),
                Mathf.Clamp(value.y, Mathf.Min(root.y, max.y), Mathf.Max(root.y, max.y)),
                Mathf.Clamp(value.z, Mathf.Min(root.z, max.z), Mathf.Max(root.z, max.z)));
        }

        /// <summary>
        /// Where value lies between min and max, clamped to 0..1.
        /// </summary>
        public static float Percents(float value, float min, float max)
        {
            if (max - min == 0)
                return value >= max ? 1f : 0f;
            return Mathf.Clamp01((value - min) / (max - min));
        }

        #endregion

        #region Objects

        public static void SetLayer(GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
        }

        public static void SetLayerRecursive(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
                SetLayerRecursive(child.gameObject, layer);
        }

        #endregion

        #region Strings

        /// <summary>
        /// Puts symbol before every capital letter but the first: "NotConnected" gives
        /// "Not Connected".
        /// </summary>
        public static string InsertSymbol(this string text, char symbol)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var builder = new StringBuilder(text.Length * 2);
            for (int i = 0; i < text.Length; i++)
            {
                if (i > 0 && char.IsUpper(text[i]) && text[i - 1] != symbol)
                    builder.Append(symbol);
                builder.Append(text[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Parses a vector written as Vector3.ToString does, "(1.0, 2.0, 3.0)"; a missing or
        /// unreadable text gives zero.
        /// </summary>
        public static Vector3 ToVector(this string text)
        {
            return ToVector(text, Vector3.zero);
        }

        public static Vector3 ToVector(this string text, Vector3 defaultValue)
        {
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            var parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            if (parts.Length < 3)
                return defaultValue;
            float x, y, z;
            if (!float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                !float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out y) ||
                !float.TryParse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out z))
                return defaultValue;
            return new Vector3(x, y, z);
        }

        #endregion

        /// <summary>
        /// XML text of objects through XmlSerializer.
        /// </summary>
        public static class XmlSerial
        {
            public static string GetXML<T>(T obj)
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    serializer.Serialize(writer, obj);
                    return writer.ToString();
                }
            }

            /// <summary>
            /// The object read from xml, or default when the text is empty or not valid.
            /// </summary>
            public static T SafeParceXML<T>(string xml)
            {
                if (string.IsNullOrEmpty(xml))
                    return default(T);
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    using (var reader = new StringReader(xml))
                        return (T)serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    Debug.LogError("[XmlSerial] Cannot read " + typeof(T).Name + ": " + e.Message);
                    return default(T);
                }
            }

            /// <summary>
            /// The object read from the file at path, or default when it is missing or not valid.
            /// </summary>
            public static T ReadXml<T>(string path)
            {
                if (!File.Exists(path))
                    return default(T);
                return SafeParceXML<T>(File.ReadAllText(path));
            }
        }
    }
}
