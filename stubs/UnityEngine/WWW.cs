// Stand-in for the Unity engine (not Unity's code): WWW does a real HTTP request with HttpClient;
// a coroutine that yields it waits until it is done (the frame waits for the answer).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task task;
        private string _text = string.Empty, _error;

        public string text { get { return _text; } }
        public string error { get { return _error; } }

        public WWW(string url, WWWForm form) { task = Send(url, form == null ? null : form.data); }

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
                byte[] bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                _text = Encoding.UTF8.GetString(bytes);
                if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception ex)
            {
                _error = ex.Message;
            }
        }

        /// <summary>The host's frames are faster than the network: a coroutine waiting on the request holds the frame until it ends.</summary>
        internal void Wait() { task.Wait(); }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();
        public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }
}
