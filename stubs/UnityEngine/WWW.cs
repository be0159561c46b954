// Stand-in for the Unity engine (not Unity's code): WWW does a real HTTP request with HttpClient;
// a coroutine that yields it waits until it is done (the frame waits for the answer).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;
        private string _text = string.Empty, _error;
        private byte[] _bytes = new byte[0];

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string text { get { return _text; } }
        public byte[] bytes { get { return _bytes; } }
        public string error { get { return _error; } }

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            task = Send(url, postData);
        }

        private async Task Send(string url, byte[] postData)
        {
            try
            {
                HttpResponseMessage res;
                if (postData == null) res = await client.GetAsync(url).ConfigureAwait(false);
                else
                {
                    ByteArrayContent body = new ByteArrayContent(postData);
                    body.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    res = await client.PostAsync(url, body).ConfigureAwait(false);
                }
                _bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                _text = Encoding.UTF8.GetString(_bytes);
                if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception ex)
            {
                _error = ex.Message;
            }
        }

        /// <summary>The host's frames are faster than the network: a coroutine waiting on the request holds the frame until it ends.</summary>
        internal void Wait() { task.Wait(); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public void Dispose() { }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();
        public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }
}
