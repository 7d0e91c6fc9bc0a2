// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP on a worker thread, file:// reads.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        Task<(byte[] body, string error, Dictionary<string, string> headers)> task;
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        readonly byte[] postData;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        UnityWebRequest(string url, string method, byte[] data) : this(url, method) { postData = data; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, string postData) { return new UnityWebRequest(uri, "POST", Encoding.UTF8.GetBytes(postData ?? "")); }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }
        public bool isNetworkError { get { return isDone && task.Result.error != null && responseCode == 0; } }
        public bool isHttpError { get { return responseCode >= 400; } }
        public string error { get { return isDone ? task.Result.error : null; } }

        public long responseCode
        {
            get { return isDone && task.Result.headers.TryGetValue("STATUS", out string s) ? long.Parse(s) : 0; }
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = WWW.Fetch(url, postData, requestHeaders, method);
            if (downloadHandler != null)
            {
                downloadHandler.m_Source = () => task.IsCompleted ? task.Result.body : new byte[0];
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            m_Poll = () => request.isDone;
        }

        public UnityWebRequest webRequest { get; }
    }

    public class DownloadHandler : IDisposable
    {
        internal Func<byte[]> m_Source;

        public byte[] data { get { return m_Source != null ? m_Source() : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public bool isDone { get { return true; } }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
