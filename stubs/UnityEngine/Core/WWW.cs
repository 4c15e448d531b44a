// Stand-in for Unity's UnityEngine.WWW: it reads file:// paths and the Android jar:file://...!/assets/ paths from
// the streaming assets folder; any other address fails as a closed network does.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class LocalFetch
    {
        /// <summary>The bytes behind a url, or an error text.</summary>
        public static byte[] Read(string url, out string error)
        {
            error = null;
            string path = null;
            if (url.StartsWith("jar:file://", StringComparison.Ordinal) && url.Contains("!/assets/"))
                path = Path.Combine(Application.streamingAssetsPath, url.Substring(url.IndexOf("!/assets/", StringComparison.Ordinal) + 9));
            else if (url.StartsWith("file://", StringComparison.Ordinal))
                path = url.Substring(7);
            else if (url.StartsWith("/", StringComparison.Ordinal))
                path = url;
            if (path == null) { error = "Cannot resolve destination host"; return null; }
            int query = path.IndexOf('?');
            if (query >= 0) path = path.Substring(0, query);
            path = Uri.UnescapeDataString(path);
            if (!File.Exists(path)) { error = "HTTP/1.1 404 Not Found"; return null; }
            return File.ReadAllBytes(path);
        }
    }

    public class WWW : IDisposable
    {
        readonly byte[] _bytes;
        public WWW(string url)
        {
            _bytes = LocalFetch.Read(url, out var err);
            error = err;
        }
        public bool isDone => true;
        public float progress => 1f;
        public string error { get; }
        public byte[] bytes => _bytes ?? new byte[0];
        public string text => _bytes == null ? string.Empty : Encoding.UTF8.GetString(_bytes);
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // Nothing calls it; it keeps the namespace that the game's usings name.
    public class UnityWebRequest { }
}
