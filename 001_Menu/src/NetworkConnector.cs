/*
 * Manages the Photon connection, running its coroutines on a host MonoBehaviour. Setup applies
 * Photon options and authentication, and ConnectTask waits for it. Connect starts a coroutine that
 * calls ConnectUsingSettings whenever the client is idle until it is connected, then starts the
 * reconnector. The reconnector checks every frame; when the connection drops outside the loading
 * state, it reports false, retries with Reconnect, or with ReconnectAndRejoin in the Game state,
 * until the client is back, then reports true. Disconnect stops every task, leaves the room and
 * disconnects.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class NetworkConnector
{
    /// <summary>
    /// Passed to ConnectUsingSettings as the game version.
    /// </summary>
    private const string NetworkVersion = "0.0.1";

    public event Action<bool> OnConnectionStatusChanged;

    private readonly MonoBehaviour _MonoBehaviour;
    private readonly Action<bool> _OnConnectionStatusChanged;

    private static bool Reconnected
    {
        get
        {
            // In the Game state, being connected is not enough; the client must be back in its
            // room.
            return ShouldConnectToRoom ? PhotonNetwork.inRoom : PhotonNetwork.connected;
        }
    }

    private static bool CanTryToConnect
    {
        get
        {
            // A new attempt is made only while no connection is in progress and the client is
            // fully disconnected.
            return !PhotonNetwork.connecting
                && PhotonNetwork.connectionState == ConnectionState.Disconnected
                && PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated;
        }
    }

    private static bool ShouldReconnect
    {
        get
        {
            // Drops during the application's loading state do not trigger a reconnect.
            return !PhotonNetwork.connected && !ApplicationManager.StateLoading;
        }
    }

    private static bool ShouldConnectToRoom
    {
        get { return ApplicationManager.State == ApplicationState.Game; }
    }

    private bool _Initialized;

    public NetworkConnector(MonoBehaviour monoBehaviour, Action<bool> onConnectionStatusChanged)
    {
        _MonoBehaviour = monoBehaviour;
        _OnConnectionStatusChanged = onConnectionStatusChanged;
    }

    public void Setup()
    {
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.autoCleanUpPlayerObjects = false;
        PhotonNetwork.automaticallySyncScene = false;

        // Both the general send rate and the serialization rate are set to 6 per second.
        PhotonNetwork.sendRate = 6;
        PhotonNetwork.sendRateOnSerialize = 6;
        PhotonNetwork.BackgroundTimeout = 10;

        // The Photon user id is the backend player id as a string.
        PhotonNetwork.AuthValues = new AuthenticationValues(Backend.PlayerID.ToString());

        _Initialized = true;
    }

    private Coroutine _ConnectTask;

    public void Connect()
    {
        Debug.Log("Connect");

        if (PhotonNetwork.connected)
            return;

        // Calling Connect again while a task runs stops the earlier task first, so only one runs.
        if (_ConnectTask != null)
            _MonoBehaviour.StopCoroutine(_ConnectTask);

        _ConnectTask = _MonoBehaviour.StartCoroutine(ConnectTask());
    }

    private IEnumerator ConnectTask()
    {
        // Connect may be called before Setup, so this waits for it.
        yield return new WaitUntil(() => _Initialized);

        while (!PhotonNetwork.connected)
        {
            if (CanTryToConnect)
                PhotonNetwork.ConnectUsingSettings(NetworkVersion);

            yield return null;
        }

        // The reconnector starts only after the first successful connection.
        StartReconnector();
    }

    public void Disconnect()
    {
        Debug.Log("Disconnect");

        StopReconnector();

        if (_ConnectTask != null)
            _MonoBehaviour.StopCoroutine(_ConnectTask);

        if (PhotonNetwork.inRoom)
            PhotonNetwork.LeaveRoom();

        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
    }

    private Coroutine _ReconnectCheckTask;
    private Coroutine _ReconnectTask;

    private void StartReconnector()
    {
        _Reconnecting = false;
        _ReconnectCheckTask = _MonoBehaviour.StartCoroutine(ReconnectCheckTask());

        // The constructor's callback hears status changes only while the reconnector runs;
        // StopReconnector detaches it again.
        OnConnectionStatusChanged += _OnConnectionStatusChanged;
    }

    private void StopReconnector()
    {
        OnConnectionStatusChanged -= _OnConnectionStatusChanged;

        if (_ReconnectCheckTask != null)
            _MonoBehaviour.StopCoroutine(_ReconnectCheckTask);

        if (_ReconnectTask != null)
            _MonoBehaviour.StopCoroutine(_ReconnectTask);

        _Reconnecting = false;
    }

    private IEnumerator ReconnectCheckTask()
    {
        // The first true is reported once the connection has settled.
        yield return new WaitUntil(() => !PhotonNetwork.connecting && PhotonNetwork.connected);

        if (OnConnectionStatusChanged != null)
            OnConnectionStatusChanged.Invoke(true);

        while (true)
        {
            // The _Reconnecting flag makes sure only one ReconnectTask runs at a time.
            if (!_Reconnecting && ShouldReconnect)
            {
                _Reconnecting = true;

                if (OnConnectionStatusChanged != null)
                    OnConnectionStatusChanged.Invoke(false);

                _ReconnectTask = _MonoBehaviour.StartCoroutine(ReconnectTask());
            }

            yield return null;
        }
    }

    private bool _Reconnecting;

    private IEnumerator ReconnectTask()
    {
        while (true)
        {
            // This waits frame by frame until the client is back or another attempt is allowed, so
            // failed attempts are retried in this loop.
            yield return new WaitUntil(() => Reconnected || CanTryToConnect);

            if (Reconnected)
                break;

            if (ShouldConnectToRoom)
            {
                Debug.Log("Rejoining...");
                PhotonNetwork.ReconnectAndRejoin();
            }
            else
            {
                Debug.Log("Reconnecting...");
                PhotonNetwork.Reconnect();
            }
        }

        Debug.Log(ShouldConnectToRoom ? "Rejoined" : "Reconnected");

        // The flag is cleared so the check task can detect the next drop.
        _Reconnecting = false;

        if (OnConnectionStatusChanged != null)
            OnConnectionStatusChanged.Invoke(true);
    }
}
