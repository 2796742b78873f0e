// Stand-in for the Unity engine's API: WWWForm and UnityEngine.Networking.UnityWebRequest, doing real HTTP requests
// with System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => _Fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _Data = new byte[0];

        public string text => System.Text.Encoding.UTF8.GetString(_Data);

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>A real HTTP request, sent on a worker thread; its operation is done once the answer (or error) came.</summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient _Client = new HttpClient();

        private readonly HttpMethod _Method;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            _Method = new HttpMethod(method);
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// Unlike Unity, where the request's progress is reported during frames, this request runs
        /// on a thread-pool thread, so responseCode, error, the body and the operation's done flag
        /// are written from that thread and may change between any two lines of a frame.
        /// </summary>
        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            _ = Run(operation);
            return operation;
        }

        async Task Run(AsyncOperation operation)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(_Method, url))
                {
                    using (HttpResponseMessage response = await _Client.SendAsync(request).ConfigureAwait(false))
                    {
                        responseCode = (long)response.StatusCode;
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (downloadHandler != null)
                            downloadHandler._Data = body;
                        if (responseCode >= 400)
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            operation._Progress = 1f;
            operation._IsDone = true;
        }

        /// <summary>
        /// This frees nothing and leaves a request that is in flight running, while Unity's Dispose
        /// releases the request.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
