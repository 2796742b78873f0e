// Stand-in for Photon PUN classic's PhotonNetwork: one local client and no server. Connecting, rooms, properties and
// events are played out in this process, and what the network would answer arrives on a later frame (PhotonHandler).
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>
    /// View ids of the player with actor number N are N * MAX_VIEW_IDS + 1 and up.
    /// </summary>
    public static readonly int MAX_VIEW_IDS = 1000;

    /// <summary>
    /// Gets the raised events that reach this client; senderId 0 is the server (its plugin).
    /// </summary>
    public static EventCallback OnEventCall;

    #region Settings

    // Stored only: with one local client there is no lobby list, traffic or background connection to tune.
    public static bool autoJoinLobby = true;
    public static bool autoCleanUpPlayerObjects = true;
    public static bool automaticallySyncScene;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static float BackgroundTimeout = 60f;

    public static AuthenticationValues AuthValues;

    #endregion

    private static readonly PhotonPlayer _Player = new PhotonPlayer();
    private static ClientState _State = ClientState.PeerCreated;
    private static Room _Room;
    /// <summary>
    /// The room this client dropped out of without leaving it, kept for ReconnectAndRejoin.
    /// </summary>
    private static Room _LastRoom;
    private static int _LastViewId;

    #region State

    public static ClientState connectionStateDetailed
    {
        get { return _State; }
    }

    public static ConnectionState connectionState
    {
        get
        {
            switch (_State)
            {
                case ClientState.PeerCreated:
                    return ConnectionState.Disconnected;
                case ClientState.ConnectingToMasterserver:
                    return ConnectionState.Connecting;
                case ClientState.Disconnecting:
                    return ConnectionState.Disconnecting;
                default:
                    return ConnectionState.Connected;
            }
        }
    }

    public static bool connecting
    {
        get { return _State == ClientState.ConnectingToMasterserver; }
    }

    public static bool connected
    {
        get { return _State != ClientState.PeerCreated && _State != ClientState.ConnectingToMasterserver && _State != ClientState.Disconnecting; }
    }

    /// <summary>
    /// Connected and not between servers or rooms, so operations can be called.
    /// </summary>
    public static bool connectedAndReady
    {
        get { return _State == ClientState.ConnectedToMaster || _State == ClientState.JoinedLobby || _State == ClientState.Joined; }
    }

    public static bool inRoom
    {
        get { return _State == ClientState.Joined; }
    }

    public static Room room
    {
        get { return inRoom ? _Room : null; }
    }

    public static PhotonPlayer player
    {
        get { return _Player; }
    }

    /// <summary>
    /// The only player in the room is the local one, so it is the master client.
    /// </summary>
    public static PhotonPlayer masterClient
    {
        get { return inRoom ? _Player : null; }
    }

    public static bool isMasterClient
    {
        get { return masterClient == _Player; }
    }

    public static string playerName
    {
        get { return _Player.NickName; }
        set { _Player.NickName = value; }
    }

    /// <summary>
    /// Server time in milliseconds. The server runs on the engine's clock here, counted from 1 because the client
    /// takes 0 or less for "not synced yet".
    /// </summary>
    public static int ServerTimestamp
    {
        get { return 1 + (int)(Time.unscaledTime * 1000f); }
    }

    /// <summary>
    /// The server is in this process: no round trip.
    /// </summary>
    public static int GetPing()
    {
        return 0;
    }

    #endregion

    #region Connection

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_State != ClientState.PeerCreated)
        {
            Debug.LogError("ConnectUsingSettings() failed: the client is not disconnected (" + _State + ").");
            return false;
        }

        Connect(null);
        return true;
    }

    public static bool Reconnect()
    {
        if (_State != ClientState.PeerCreated)
            return false;

        Connect(null);
        return true;
    }

    public static bool ReconnectAndRejoin()
    {
        if (_State != ClientState.PeerCreated || _LastRoom == null)
            return false;

        Connect(_LastRoom);
        return true;
    }

    private static void Connect(Room rejoinRoom)
    {
        _State = ClientState.ConnectingToMasterserver;
        _Player.UserId = AuthValues != null && AuthValues.UserId != null ? AuthValues.UserId : Guid.NewGuid().ToString();

        PhotonHandler.Post(() =>
        {
            // A Disconnect called meanwhile cancels the attempt.
            if (_State != ClientState.ConnectingToMasterserver)
                return;

            _State = ClientState.ConnectedToMaster;
            PhotonHandler.SendMonoMessage("OnConnectedToPhoton");

            if (rejoinRoom != null)
                EnterRoom(rejoinRoom);
            else
                EnterMaster();
        });
    }

    /// <summary>
    /// Arrival on the master server, after connecting or leaving a room.
    /// </summary>
    private static void EnterMaster()
    {
        if (autoJoinLobby)
        {
            _State = ClientState.JoinedLobby;
            PhotonHandler.SendMonoMessage("OnJoinedLobby");
        }
        else
        {
            _State = ClientState.ConnectedToMaster;
            PhotonHandler.SendMonoMessage("OnConnectedToMaster");
        }
    }

    public static void Disconnect()
    {
        if (_State == ClientState.PeerCreated)
            return;

        Room room = _Room;
        // Dropping out of a room without leaving it keeps the player's place there (PlayerTtl).
        _LastRoom = _State == ClientState.Joined ? _Room : null;
        _State = ClientState.Disconnecting;

        PhotonHandler.Post(() =>
        {
            _State = ClientState.PeerCreated;

            if (room != null)
            {
                ExitRoom(_LastRoom != null);
                PhotonHandler.SendMonoMessage("OnLeftRoom");
            }
        });
    }

    #endregion

    #region Rooms

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (_State != ClientState.ConnectedToMaster && _State != ClientState.JoinedLobby)
        {
            Debug.LogError("CreateRoom() failed: the client is not on the master server (" + _State + ").");
            return false;
        }

        _State = ClientState.Joining;
        var newRoom = new Room(roomOptions ?? new RoomOptions());

        PhotonHandler.Post(() =>
        {
            if (_State != ClientState.Joining)
                return;

            _LastViewId = 0;
            EnterRoom(newRoom);
        });

        return true;
    }

    private static void EnterRoom(Room newRoom)
    {
        _Room = newRoom;
        _LastRoom = null;
        // The room's first and only actor.
        _Player.ID = 1;
        _Player.IsInactive = false;
        _State = ClientState.Joined;
        PhotonHandler.SendMonoMessage("OnJoinedRoom");

        if (newRoom.Plugin != null)
            newRoom.Plugin.OnJoin();
    }

    public static bool LeaveRoom()
    {
        if (_State != ClientState.Joined)
        {
            Debug.LogError("LeaveRoom() failed: not in a room (" + _State + ").");
            return false;
        }

        _State = ClientState.Leaving;
        _LastRoom = null;

        PhotonHandler.Post(() =>
        {
            // A Disconnect called meanwhile takes over the leaving.
            if (_State != ClientState.Leaving)
                return;

            ExitRoom(false);
            PhotonHandler.SendMonoMessage("OnLeftRoom");
            EnterMaster();
        });

        return true;
    }

    private static void ExitRoom(bool inactive)
    {
        _Room = null;
        _Player.ID = -1;
        _Player.IsInactive = inactive;
    }

    /// <summary>
    /// The room's server plugin, still running while the client is away from the room it may rejoin.
    /// </summary>
    internal static DWGamePlugin ActivePlugin
    {
        get
        {
            Room serverRoom = _Room ?? _LastRoom;
            return serverRoom != null ? serverRoom.Plugin : null;
        }
    }

    /// <summary>
    /// Server to client: a room property change reaches the client on a later frame, if it is still in that room.
    /// </summary>
    internal static void SendRoomPropertiesChanged(Room fromRoom, Hashtable changes)
    {
        PhotonHandler.Post(() =>
        {
            if (room != fromRoom)
                return;

            fromRoom.Merge(changes);
            PhotonHandler.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", changes);
        });
    }

    #endregion

    #region Views and events

    public static int AllocateViewID()
    {
        _LastViewId++;
        return _Player.ID * MAX_VIEW_IDS + _LastViewId;
    }

    /// <summary>
    /// The room's plugin sees the event first and keeps what it handles; the rest goes to the receivers in the room,
    /// which here can only be this client.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
        {
            Debug.LogError("RaiseEvent(" + eventCode + ") failed: not in a room.");
            return false;
        }

        Room fromRoom = _Room;
        int senderId = _Player.ID;

        PhotonHandler.Post(() =>
        {
            if (fromRoom.Plugin != null && fromRoom.Plugin.OnRaiseEvent(eventCode, eventContent))
                return;

            bool toSender = options.TargetActors != null
                ? Array.IndexOf(options.TargetActors, senderId) >= 0
                : options.Receivers != ReceiverGroup.Others;

            if (toSender)
                SendEvent(fromRoom, eventCode, eventContent, senderId);
        });

        return true;
    }

    /// <summary>
    /// Server to client: the event reaches the OnEventCall handlers on a later frame, if the client is still in that
    /// room.
    /// </summary>
    internal static void SendEvent(Room fromRoom, byte eventCode, object content, int senderId)
    {
        PhotonHandler.Post(() =>
        {
            if (room == fromRoom && OnEventCall != null)
                OnEventCall(eventCode, content, senderId);
        });
    }

    #endregion
}
