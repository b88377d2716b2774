// Stand-in for Unity's WWW: really fetches http(s) and file:// URLs (a file URL's ?query is ignored). As in
// Unity it is never done in the frame it was made; error, bytes, text and texture are there once it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static HttpClient client = new HttpClient();
        static List<Task> pending = new List<Task>();
        readonly int frameMade = Time.frameCount;
        readonly Task<byte[]> fetch;

        public WWW(string url)
        {
            if (url.StartsWith("file:"))
            {
                string path = new Uri(url.Split('?')[0]).LocalPath;
                fetch = File.Exists(path) ? Task.FromResult(File.ReadAllBytes(path)) : Task.FromException<byte[]>(new FileNotFoundException("Cannot find " + path));
            }
            else
            {
                fetch = client.GetByteArrayAsync(url);
                pending.Add(fetch);
            }
        }

        // Called by the frame loop: a frame lasts at least its time while a fetch is under way.
        internal static void WaitForPending(float seconds)
        {
            pending.RemoveAll(t => t.IsCompleted);
            if (pending.Count > 0) Task.WaitAny(pending.ToArray(), TimeSpan.FromSeconds(seconds));
        }

        public bool isDone { get { return Time.frameCount > frameMade && fetch.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }

        public string error
        {
            get { return isDone && !fetch.IsCompletedSuccessfully ? fetch.Exception.InnerException.Message : null; }
        }

        public byte[] bytes { get { return isDone && error == null ? fetch.Result : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }
}
