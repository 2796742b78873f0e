using System;
using System.Collections;
using GameServerProtocol;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Singleton that connects while the application is in the Game state, creates rooms, loads match
/// data from room properties and routes Photon events to NetworkEventsProcessor.
/// </summary>
public class NetworkManager : Photon.PunBehaviour
{
    /// <summary>
    /// All variants hold the same values. EmptyRoomTtl is in milliseconds, so 60000 keeps an empty
    /// room for 60 s. int.MaxValue (2147483647 ms) is about 24.8 days.
    /// </summary>
    private static class TimeToLive
    {
        public static class Player
        {
            public const int Max = int.MaxValue;
            public const int Debug = int.MaxValue;
            public const int Normal = int.MaxValue;
        }

        public static class EmptyRoom
        {
            public const int Max = 60000;
            public const int Debug = 60000;
            public const int Normal = 60000;
        }
    }

    /// <summary>
    /// Must match the name of the room plugin on the server side.
    /// </summary>
    private const string PluginName = "DWGamePlugin";
    /// <summary>
    /// Shared key. CreateRoomProperties writes it, and LoadMatchData and
    /// OnPhotonCustomRoomPropertiesChanged read it.
    /// </summary>
    public const string MatchDataPropertyKey = "MatchData";

    public static NetworkManager Instance { get; private set; }
    public event System.Action OnStartGame;

    public      bool DebugMode { get; private set; }
    private     bool _DebugRoomCreated;

    public SpawnShipsController SpawnShipsController { get; private set; }
    public MatchData MatchData;

    private NetworkConnector _NetworkConnector;

    public void StartGame()
    {
        if (OnStartGame != null)
        {
            OnStartGame();
        }
    }

    public void SetDebugMode(bool value)
    {
        DebugMode = value;
    }

    [RuntimeInitializeOnLoadMethod]
    private static void Initialize()
    {
        // Instance is set here, so any other NetworkManager that starts later sees itself as a
        // duplicate in Start.
        Instance = ApplicationBehaviourConstructor.InstantiateBehaviour<NetworkManager>();
    }

    private void Awake()
    {
        _NetworkConnector = new NetworkConnector(this, OnConnectionStatusChanged);
        SpawnShipsController = new SpawnShipsController();
    }

    private void Start()
    {
        if (this != Instance)
        {
            Debug.LogError("Another instance of singleton started");
            DestroyImmediate(gameObject);

            return;
        }
    }
    
    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable so a disabled manager gets no events and
        // handlers are never added twice.
        Backend.OnInitialized += OnBackendInitialized;
        PhotonNetwork.OnEventCall += NetworkEventsProcessor.OnEventCall;
        ApplicationManager.OnApplicationStateChanged += OnApplicationStateChanged;
    }

    private void OnDisable()
    {
        Backend.OnInitialized -= OnBackendInitialized;
        PhotonNetwork.OnEventCall -= NetworkEventsProcessor.OnEventCall;
        ApplicationManager.OnApplicationStateChanged -= OnApplicationStateChanged;
    }

    private void OnBackendInitialized()
    {
        _NetworkConnector.Setup();
    }

    private void OnConnectionStatusChanged(bool connected)
    {
        if(GamePanel.Instance)
        {
            StartCoroutine(UIAnimationTools.ActivateCanvasGroup(GamePanel.Instance.ConnectionLostWidget, !connected, 0.25f));
        }
    }

    private void OnApplicationStateChanged()
    {
        // Flags are reset on every state change, so each match starts from an unspawned state.
        SpawnShipsController.ClearFlags();

        if (ApplicationManager.State == ApplicationState.Game)
        {
            _NetworkConnector.Connect();
        }
        else
        {
            _NetworkConnector.Disconnect();
        }
    }
    
    private static string RandomRoomName()
    {
        // A fresh GUID per call keeps debug room names from colliding.
        return Guid.NewGuid().ToString();
    }

    public bool CreateRoom(string roomName, MatchData matchData)
    {
        Debug.Log("Creating room");

        MatchData = matchData;

        var  roomOptions = new RoomOptions
        {
            Plugins = new[] { PluginName }, // First plugin in this list is the initiator of the room.
            CustomRoomProperties = CreateRoomProperties(matchData),
            PublishUserId = true,
            EmptyRoomTtl = DebugMode ? TimeToLive.EmptyRoom.Debug : TimeToLive.EmptyRoom.Normal,
            PlayerTtl = DebugMode ? TimeToLive.Player.Debug : TimeToLive.Player.Normal,
            CleanupCacheOnLeave = false // Don't erase data of leaving players (otherwise - they fail join attempts due to host was destroyed)
        };

        // Debug rooms are hidden and closed so matchmaking cannot place anyone in them. The flag
        // stops OnJoinedLobbyOrConnectedToMaster from creating a second room after a reconnect.
        if (DebugMode)
        {
            roomOptions.IsVisible = false;
            roomOptions.IsOpen = false;
            _DebugRoomCreated = true;
        }

        return PhotonNetwork.CreateRoom(roomName, roomOptions, null);
    }

    private Hashtable CreateRoomProperties(MatchData matchData)
    {
        Hashtable roomProperties;

        roomProperties = new Hashtable
        {
            { MatchDataPropertyKey, ServerProtocol.Serializer.Serialize(matchData) }
        };

        // Each player gets a ShipViewId_ key seeded with 0. The key must exist, because
        // TryFillShipViewId unboxes its value to int and a missing key fails there. 0 never counts
        // as a local view id, so the first fill always allocates.
        foreach (var playerData in matchData.TeamData)
        {
            roomProperties.Add(SpawnShipsController.GetShipViewIdPropertyKey(playerData.UserId), 0);
        }

        return roomProperties;
    }

    private void LoadMatchData(Hashtable roomProperties)
    {
        var dataBytes = (byte[])roomProperties[MatchDataPropertyKey];
        MatchData = ServerProtocol.Serializer.Deserialize<MatchData>(dataBytes);
        SpawnShipsController.OnMatchDataLoaded(MatchData);
    }

    public static bool IsViewIdGeneratedByLocalPlayer(int viewId)
    {
        // Checks whether the view id falls in the local player's id block. For example, with
        // MAX_VIEW_IDS of 1000, view 2005 belongs to player 2. Zero or negative ids always return
        // false.
        return viewId > 0 && (viewId / PhotonNetwork.MAX_VIEW_IDS) == PhotonNetwork.player.ID;
    }

    // Network callbacks - PunBehaviour

    /// <summary>
    /// Called to signal that the raw connection got established but before the client can call operation on the server. This is called before you can use Authentication but often one can skip this step and go right to authentication.
    /// </summary>
    public override void OnConnectedToPhoton()
    {
        Debug.Log("Connected to Photon");
    }

    /// <summary>
    /// Called on entering a lobby on the Master Server.
    /// </summary>
    /// <list type="bullet">
    /// <item>This is the first step that client do after successful authentication.</item>
    /// <item>In a lobby, the Master Server sends you the list of rooms in room list update, if listing is enabled for that lobby.</item>
    /// <item>To join or create a room, a client has to be in the Master Server but not actually in a lobby.</item>
    /// </list>
    public override void OnJoinedLobby()
    {
        Debug.Log("Joined lobby");
        OnJoinedLobbyOrConnectedToMaster();
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected to Master");
        OnJoinedLobbyOrConnectedToMaster();
    }

    private void OnJoinedLobbyOrConnectedToMaster()
    {
        // Both callbacks lead here, and the debug room is created on whichever arrives first.
        if(DebugMode && !_DebugRoomCreated)
        {
            CreateRoom(RandomRoomName(), BackendTools.MatchmakingClient.GetDebugMatchData());
        }
    }

    public override void OnLeftLobby()
    {
        Debug.Log("Left lobby");
    }

    /// <summary>
    /// Called when a previous OpJoinRoom call failed on the server.
    /// </summary>
    /// <param name="codeAndMsg">Contains ReturnCode (as codeAndMsg[0]) and message (as string in codeAndMsg[1]).</param>
    /// <list type="bullet">
    /// <item><description>Most likely cause for failure is that the room does not exist (anymore).</description></item>
    /// <item><description>Another possibility is that the room is full (players could have join up until the server invoked this method).</description></item>
    /// </list>
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // codeAndMsg must hold at least two elements.
        var returnCode = codeAndMsg[0].ToString();
        var message = codeAndMsg[1].ToString();

        Debug.LogError("Photon join room failed: (" + returnCode + ") " + message);

        // While loading, a join failure aborts loading. Otherwise the game is stopped only if it
        // has not started or is still running, and a failure after the game finished is only
        // logged.
        if (ApplicationManager.StateLoading)
        {
            ApplicationManager.AbortLoading("Join room failed: " + message);
        }
        else if (GameManager.Instance != null)
        {
            if (!GameManager.Instance.GameStarted || GameManager.Instance.GameInProgress)
            {
                GameManager.Instance.StopGame();
                WindowsIntializers.ShowJoinRoomFailedNotification("Join room failed: " + message);
            }
        }
    }

    /// <summary>
    /// Called when this client created a room and entered it. OnJoinedRoom() will be called as well.
    /// </summary>
    /// <remarks>
    /// This callback is only called on the client which created a room (see OpCreateRoom).
    /// </remarks>
    public override void OnJoinedRoom()
    {
        Debug.Log("Joined room");
    }

    public override void OnLeftRoom()
    {
        Debug.Log("Left room");
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("Player " + otherPlayer.NickName + " disconnected");
    }

    public override void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
    {
        var isInactive = otherPlayer.IsInactive;
        Debug.Log("Player " + otherPlayer.NickName + " is " + (isInactive ? "inactive" : "active"));
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("Master client switched");
        // Only the master client fills bot entries, so a new master takes over any bot view ids
        // still missing.
        SpawnShipsController.TryFillShipViewIds();
    }

    public override void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
    {
        Debug.Log("Room properties changed");
        base.OnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);

        // Only MatchData changes drive spawning. Changes to the ShipViewId_ keys alone stop here.
        var hasMatchData = propertiesThatChanged.ContainsKey(MatchDataPropertyKey);

        if (!hasMatchData)
        {
            return;
        }

        // Order matters. Loading updates the filled-ids flag, ids are then filled only if still
        // needed, and spawning runs only once every flag allows it.
        LoadMatchData(propertiesThatChanged);
        SpawnShipsController.TryFillShipViewIds();
        SpawnShipsController.TrySpawnShips();
    }
}
