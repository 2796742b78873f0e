using GameServerProtocol;

/// <summary>
/// Sends the match protocol as Photon events: code 11 to the room's server plugin, code 12 to one
/// other client. NetworkEventsProcessor reads the answers (code 10 from the server).
/// </summary>
public static class PhotonServerUtils
{
    private const byte ClientToServerEventCode = 11;
    private const byte ClientToClientEventCode = 12;

    public static void SendMessageToServer(ClientMessage message)
    {
        PhotonNetwork.RaiseEvent(ClientToServerEventCode, ServerProtocol.Serializer.Serialize(message), true, new RaiseEventOptions());
    }

    public static void SendMessageToClient(ClientToClientMessage message, int actorId)
    {
        var options = new RaiseEventOptions { TargetActors = new[] { actorId } };
        PhotonNetwork.RaiseEvent(ClientToClientEventCode, ServerProtocol.Serializer.Serialize(message), true, options);
    }
}
