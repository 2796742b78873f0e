// Stand-in for Photon PUN classic's small types: ClientState, PhotonTargets, PunRPC, AuthenticationValues, RoomOptions,
// TypedLobby, RaiseEventOptions, PhotonStream and PhotonMessageInfo.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// The client's detailed state. PeerCreated is both the start and the state after a disconnect.
/// </summary>
public enum ClientState
{
    PeerCreated,

    ConnectingToMasterserver,

    ConnectedToMaster,

    JoinedLobby,

    Joining,

    Joined,

    Leaving,

    Disconnecting
}

/// <summary>
/// Who runs an RPC. All runs it here at once; AllViaServer runs it when the server sends it back.
/// </summary>
public enum PhotonTargets
{
    All,

    Others,

    AllViaServer
}

/// <summary>
/// Marks a method that PhotonView.RPC may call by name.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class AuthenticationValues
{
    /// <summary>
    /// Becomes the local player's UserId on connect.
    /// </summary>
    public string UserId { get; set; }

    public AuthenticationValues(string userId)
    {
        UserId = userId;
    }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public Hashtable CustomRoomProperties;
    /// <summary>
    /// Server plugins of the room; the first one runs it.
    /// </summary>
    public string[] Plugins;
    public bool PublishUserId;
    public int PlayerTtl;
    public int EmptyRoomTtl;
    public bool CleanupCacheOnLeave = true;
}

/// <summary>
/// A lobby to list a room in; null is the default lobby, the only one here.
/// </summary>
public class TypedLobby
{
}

public class RaiseEventOptions
{
    /// <summary>
    /// When set, only these actors get the event, whatever Receivers says.
    /// </summary>
    public int[] TargetActors;
    public ReceiverGroup Receivers;
}

/// <summary>
/// The values one OnPhotonSerializeView call writes or reads, in the same order on both sides.
/// </summary>
public class PhotonStream
{
    private readonly List<object> _Values = new List<object>();
    private int _ReadIndex;

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        _Values.Add(obj);
    }

    public object ReceiveNext()
    {
        return _Values[_ReadIndex++];
    }
}

public struct PhotonMessageInfo
{
    /// <summary>
    /// Server time of sending, in seconds.
    /// </summary>
    public double timestamp { get; private set; }
}
