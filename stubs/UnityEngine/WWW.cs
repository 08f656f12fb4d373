// Stand-in for the Unity engine's WWW: reads file:// URLs and plain paths from disk, fetches http(s) with HttpClient (outside code, not rebuilt).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> fetch;
        byte[] data;
        string err;
        bool finished;

        public WWW(string url)
        {
            if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                fetch = client.GetByteArrayAsync(url);
                return;
            }
            // Local files are read at once, so isDone is true immediately; Unity loads them
            // asynchronously.
            try
            {
                string path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                data = File.ReadAllBytes(path);
            }
            catch (Exception e) { err = e.Message; }
            finished = true;
        }

        void Poll()
        {
            if (finished || !fetch.IsCompleted) return;
            if (fetch.IsCompletedSuccessfully) data = fetch.Result;
            else err = fetch.Exception != null ? fetch.Exception.GetBaseException().Message : "request cancelled";
            finished = true;
        }

        public bool isDone { get { Poll(); return finished; } }
        public string error { get { Poll(); return err; } }
        public byte[] bytes { get { Poll(); return data ?? new byte[0]; } }
        public string text { get { Poll(); return data != null ? Encoding.UTF8.GetString(data) : ""; } }
    }
}
