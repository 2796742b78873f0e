/*
 * Defines the MessagePack contracts for messages that clients exchange directly.
 * ClientToClientMessage is an envelope with one field per message kind. The request types ask for
 * control point progress or a ship's health, and the update types carry ControlPointProgress
 * entries (point id, takeover team, progress) or a health value for a ship view id. Fields are
 * serialized by integer key, so changing a key breaks compatibility between builds while a rename
 * does not.
 */
using ExitGames.Client.Photon;
using MessagePack;

[MessagePackObject]
public class ClientToClientMessage
{
    /// <summary>
    /// The keys start at 1, so in MessagePack's array layout slot 0 is written as nil.
    /// </summary>
    [Key(1)]
    public RequestControlPointProgress RequestControlPointProgress;
    [Key(2)]
    public UpdateControlPointProgress UpdateControlPointProgress;
    [Key(3)]
    public RequestShipHealth RequestShipHealth;
    [Key(4)]
    public UpdateShipHealth UpdateShipHealth;
}

/// <summary>
/// This request carries no data; its presence in the envelope is the message.
/// </summary>
[MessagePackObject]
public class RequestControlPointProgress
{
    
}

[MessagePackObject]
public class UpdateControlPointProgress
{
    [Key(1)]
    public ControlPointProgress[] ControlPointProgress;
}

[MessagePackObject]
public class ControlPointProgress
{
    [Key(1)]
    public int ControlPointId;
    [Key(2)]
    public int TakeoverTeamId;
    [Key(3)]
    public float TakeoverProgress;
}

[MessagePackObject]
public class RequestShipHealth
{
    [Key(1)]
    public int ShipViewId;
}

[MessagePackObject]
public class UpdateShipHealth
{
    [Key(1)]
    public int ShipViewId;
    [Key(2)]
    public float Health;
}
