using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DraviBex.ClientConfig;
using DraviBex.Utils;
using MessagePack;
using UnityDI;
using UnityEngine;

namespace DraviBex.ServerClientUtils
{
    /// <summary>
    /// Sends the backend requests in order, one at a time, as MessagePack posted to the Config's URL
    /// plus the request name. A request that gets no answer is tried again; each answer reaches its
    /// callback on the game's frame.
    /// </summary>
    public class RequestQueue
    {
        private const string PlayerIdKey = "PlayerId";
        private const string CommandsRequestName = "Commands";
        // From this many failed tries in a row, each failure is reported as a connection problem.
        private const int TriesBeforeConnectionProblem = 3;
        private const float RetryInterval = 1f;

        private class QueuedRequest
        {
            public string Name;
            public S.Request Request;
            public Action<S.Response, S.DataCollection> Callback;
        }

        [Dependency]
        private Config _Config;

        [Dependency]
        private UpdateProvider _UpdateProvider;

        [Dependency]
        private SharedTime _SharedTime;

        private readonly HttpClient _HttpClient = new HttpClient();
        private readonly Queue<QueuedRequest> _Requests = new Queue<QueuedRequest>();
        private readonly List<byte[]> _Commands = new List<byte[]>();
        private Task<HttpResponseMessage> _Sending;
        private int _FailedTries;
        private float _NextTryTime;
        private bool _Subscribed;
        // Set by a fatal answer; nothing more is sent after it.
        private bool _Frozen;

        public event Action OnConnectionProblem;
        public event Action OnConnectionRestored;
        public event Action<Exception> OnNoResponse;
        public event Action<S.Response> OnServerError;

        /// <summary>
        /// The id the server knows this player by. It is made at the first start; setting it switches
        /// to another player's profile from the next start.
        /// </summary>
        public Guid PlayerId
        {
            get
            {
                if (!PlayerPrefs.HasKey(PlayerIdKey))
                {
                    PlayerId = Guid.NewGuid();
                }

                return new Guid(PlayerPrefs.GetString(PlayerIdKey));
            }
            set
            {
                PlayerPrefs.SetString(PlayerIdKey, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public void SendRequest(string name, S.Request request, Action<S.Response, S.DataCollection> callback)
        {
            // Subscribed here, as the dependencies are filled only after construction.
            if (!_Subscribed)
            {
                _UpdateProvider.OnUpdate += Update;
                _Subscribed = true;
            }

            _Requests.Enqueue(new QueuedRequest { Name = name, Request = request, Callback = callback });
        }

        /// <summary>
        /// Queues a command that already ran locally; it goes to the server with the next request.
        /// </summary>
        public void AddCommand(byte[] serializedCommandContainer)
        {
            _Commands.Add(serializedCommandContainer);
        }

        public void TryToConnectImmediately()
        {
            _NextTryTime = 0;
        }

        private void Update()
        {
            if (_Frozen)
            {
                return;
            }

            if (_Sending != null)
            {
                if (_Sending.IsCompleted)
                {
                    Receive();
                }

                return;
            }

            // Commands run while no request is waiting get a request of their own.
            if (_Requests.Count == 0 && _Commands.Count > 0)
            {
                _Requests.Enqueue(new QueuedRequest { Name = CommandsRequestName, Request = new S.Request() });
            }

            if (_Requests.Count > 0 && Time.unscaledTime >= _NextTryTime)
            {
                Send(_Requests.Peek());
            }
        }

        private void Send(QueuedRequest queued)
        {
            var request = queued.Request;
            // The commands join a request on its first try and stay with it through the retries.
            if (request.Commands == null)
            {
                request.Commands = new List<byte[]>(_Commands);
                _Commands.Clear();
            }

            request.PlayerId = PlayerId.ToByteArray();
            var content = new ByteArrayContent(MessagePackSerializer.Serialize(request));
            _Sending = _HttpClient.PostAsync(_Config.ServerUrl + queued.Name, content);
        }

        private void Receive()
        {
            var sending = _Sending;
            _Sending = null;

            if (!sending.IsCompletedSuccessfully)
            {
                // The server was not reached: the request stays at the head and is tried again.
                _FailedTries++;
                _NextTryTime = Time.unscaledTime + RetryInterval;
                if (_FailedTries >= TriesBeforeConnectionProblem && OnConnectionProblem != null)
                {
                    OnConnectionProblem();
                }

                return;
            }

            S.DataCollection dataCollection;
            try
            {
                sending.Result.EnsureSuccessStatusCode();
                dataCollection = MessagePackSerializer.Deserialize<S.DataCollection>(sending.Result.Content.ReadAsByteArrayAsync().Result);
            }
            catch (Exception exception)
            {
                _Frozen = true;
                if (OnNoResponse != null)
                {
                    OnNoResponse(exception);
                }

                return;
            }

            if (_FailedTries >= TriesBeforeConnectionProblem && OnConnectionRestored != null)
            {
                OnConnectionRestored();
            }

            _FailedTries = 0;

            var response = dataCollection.Response;
            if (response.ResponseCode != S.ResponseCode.Ok)
            {
                // The server refused the request, so the client's state can't be trusted to go on.
                _Frozen = true;
                if (OnServerError != null)
                {
                    OnServerError(response);
                }

                return;
            }

            _SharedTime.Synchronize(response.ServerTime);
            var callback = _Requests.Dequeue().Callback;
            if (callback != null)
            {
                callback(response, dataCollection);
            }
        }
    }
}
