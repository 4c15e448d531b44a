// Stand-in for Unity's UnityEngine.WWW and UnityEngine.Networking.UnityWebRequest: they read file:// paths and the
// Android jar:file://...!/assets/ paths from the streaming assets folder; any other address fails as a closed network does.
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
            this.url = url;
            _bytes = LocalFetch.Read(url, out var err);
            error = err;
        }
        public string url { get; }
        public bool isDone => true;
        public float progress => 1f;
        public string error { get; }
        public byte[] bytes => _bytes ?? new byte[0];
        public string text => _bytes == null ? string.Empty : Encoding.UTF8.GetString(_bytes);
        public int bytesDownloaded => bytes.Length;
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] Bytes;
        public byte[] data => Bytes;
        public string text => Bytes == null ? null : Encoding.UTF8.GetString(Bytes);
        public bool isDone => Bytes != null;
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public UnityWebRequest(string url, string method = "GET") { this.url = url; this.method = method; downloadHandler = new DownloadHandlerBuffer(); }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public long responseCode { get; private set; }
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);
        public void SetRequestHeader(string name, string value) { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var bytes = LocalFetch.Read(url, out var err);
            error = err;
            if (bytes != null) { downloadHandler.Bytes = bytes; result = Result.Success; responseCode = 200; }
            else if (err.Contains("404")) { result = Result.ProtocolError; responseCode = 404; }
            else result = Result.ConnectionError;
            isDone = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Complete();
            return op;
        }
        public void Dispose() { }
    }
}
