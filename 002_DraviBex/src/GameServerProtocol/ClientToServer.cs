/*
 * Defines the payloads a client sends to the server, gathered under one envelope whose fields are
 * each optional and stay null when unused. Every type serializes with MessagePack integer keys, so
 * each field's key fixes its position in the serialized array.
 */
using System.Collections.Generic;
using MessagePack;

namespace GameServerProtocol
{
    /// <summary>
    /// Messages from client to server
    /// </summary>
    [MessagePackObject]
    public class ClientMessage
    {
        [Key(1)] public PlayerLoaded            PlayerLoaded;
        [Key(2)] public PlayerSpawned           PlayerSpawned;
        [Key(3)] public InitializeGame          InitializeGame;
        [Key(4)] public JumpStartGame           JumpStartGame;
        [Key(5)] public UpdateControlPointOwners UpdateControlPointOwners;
        [Key(6)] public ShipDeath               ShipDeath;
    }

    /// <summary>
    /// The false argument keeps integer keys, the same as the parameterless attribute used
    /// elsewhere.
    /// </summary>
    [MessagePackObject(false)]
    public class InitializeGame
    {
        [Key(1)] public List<int> ControlPointIds;
    }

    [MessagePackObject]
    public class PlayerLoaded
    {
        
    }

    [MessagePackObject]
    public class PlayerSpawned
    {
        
    }
    [MessagePackObject]
    public class JumpStartGame
    {
        
    }

    [MessagePackObject]
    public class ShipDeath
    {
        [Key(1)] public int ViewId;
    }
}
