// Stand-in for Unity's UnityEngine.WWW: file:// read at once, http:// downloaded in the background (yield waits for it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<Task> running = new List<Task>();
        byte[] _bytes = new byte[0];
        volatile float _progress;
        volatile bool _done;

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                try
                {
                    _bytes = File.ReadAllBytes(url.Substring("file://".Length));
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                _progress = 1;
                _done = true;
                return;
            }
            running.Add(Task.Run(() => Download(url)));
        }

        async Task Download(string url)
        {
            try
            {
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    long total = response.Content.Headers.ContentLength ?? 0;
                    var stream = await response.Content.ReadAsStreamAsync();
                    var memory = new MemoryStream();
                    var buffer = new byte[64 * 1024];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        memory.Write(buffer, 0, read);
                        if (total > 0)
                            _progress = Math.Min(0.99f, (float)memory.Length / total);
                    }
                    _bytes = memory.ToArray();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                _progress = 1;
                _done = true;
            }
        }

        // Lets a running download use up to one frame of real time.
        internal static void WaitFrame()
        {
            running.RemoveAll(t => t.IsCompleted);
            if (running.Count > 0)
                Task.WaitAll(running.ToArray(), TimeSpan.FromSeconds(Time.FrameTime));
        }

        public bool isDone { get { return _done; } }

        public float progress { get { return _progress; } }

        public string error { get; private set; }

        public byte[] bytes { get { return _bytes; } }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        public Texture2D texture { get { return Resources.ReadPng(_bytes); } }

        /// <summary>
        /// Unity's Dispose cancels a download still in progress; this one only empties bytes, and a
        /// download still running can fill them again when it finishes.
        /// </summary>
        public void Dispose()
        {
            _bytes = new byte[0];
        }
    }
}
