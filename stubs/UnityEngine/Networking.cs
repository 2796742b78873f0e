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

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] _Data = new byte[0];

        public byte[] data => _Data;
        public string text => System.Text.Encoding.UTF8.GetString(_Data);
        public bool isDone { get; internal set; }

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
        private readonly WWWForm _Form;
        private readonly Dictionary<string, string> _Headers = new Dictionary<string, string>();
        private Task _Task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            _Method = new HttpMethod(method);
        }

        UnityWebRequest(string url, string method, WWWForm form) : this(url, method)
        {
            _Form = form;
        }

        public string url { get; set; }
        public string method => _Method.Method;
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isDone => _Task != null && _Task.IsCompleted;
        public int timeout { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() => SendWebRequest();

        public AsyncOperation SendWebRequest()
        {
            AsyncOperation operation = new AsyncOperation();
            _Task = Run(operation);
            return operation;
        }

        async Task Run(AsyncOperation operation)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(_Method, url))
                {
                    foreach (KeyValuePair<string, string> header in _Headers)
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    if (_Form != null)
                        request.Content = new FormUrlEncodedContent(_Form._Fields);
                    using (System.Threading.CancellationTokenSource cancel = new System.Threading.CancellationTokenSource(timeout > 0 ? timeout * 1000 : 100000))
                    using (HttpResponseMessage response = await _Client.SendAsync(request, cancel.Token).ConfigureAwait(false))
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
            if (downloadHandler != null)
                downloadHandler.isDone = true;
            operation._Progress = 1f;
            operation._IsDone = true;
        }

        public void Dispose()
        {
        }
    }
}
