// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP GET (or POST) on a worker thread, or a file:// read.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Task<(byte[] body, string error, Dictionary<string, string> headers)> task;

        public WWW(string url) : this(url, (byte[])null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Fetch(url, postData, headers);
        }

        internal static async Task<(byte[], string, Dictionary<string, string>)> Fetch(string url, byte[] postData, Dictionary<string, string> headers, string method = null)
        {
            var responseHeaders = new Dictionary<string, string>();
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    return (await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath).ConfigureAwait(false), null, responseHeaders);
                }
                var request = new HttpRequestMessage(new HttpMethod(method ?? (postData != null ? "POST" : "GET")), url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await http.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in response.Headers)
                    {
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    }
                    responseHeaders["STATUS"] = ((int)response.StatusCode).ToString();
                    return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase, responseHeaders);
                }
            }
            catch (Exception e)
            {
                return (new byte[0], e.GetBaseException().Message, responseHeaders);
            }
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? task.Result.body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return isDone && error == null ? Texture2D.FromBytes(bytes) : null; } }

        /// <summary>
        /// Disposing does nothing, and an unfinished fetch keeps running, unlike Unity, where
        /// Dispose aborts the request.
        /// </summary>
        public void Dispose() { }
    }
}
