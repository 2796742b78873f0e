/*
 * Defines the server-to-client envelope and its payload types, mirroring the client envelope: one
 * nullable field per message kind, each with its own MessagePack integer key.
 * UpdateControlPointOwners and GameState are shared types and the end-game reason comes from
 * CommonProtocol, so both directions encode these the same way.
 */
using System.Collections.Generic;
using MessagePack;

namespace GameServerProtocol
{
    /// <summary>
    /// Messages from server to client
    /// </summary>
    [MessagePackObject]
    public class ServerMessage
    {
        /// <summary>
        /// Keys start at 1, so index 0 of the serialized array is written as nil; a new message
        /// kind needs the next unused key, not a reused one.
        /// </summary>
        [Key(1)] public PlayersJoined            PlayersJoined;
        [Key(2)] public PlayersLoaded            PlayersLoaded;
        [Key(3)] public PlayersSpawned           PlayersSpawned;
        [Key(4)] public UpdateGameState          UpdateGameState;
        [Key(5)] public GameFinished             GameFinished;
        [Key(6)] public GrabShips                GrabShips;
        [Key(7)] public ReleasePlayerShip        ReleasePlayerShip;
        [Key(8)] public SetOwnersOfShips         SetOwnersOfShips;
        [Key(9)] public UpdateControlPointOwners UpdateControlPointOwners;
        [Key(10)] public PrepareGame PrepareGame;
        [Key(11)] public StartGame StartGame;
    }


    [MessagePackObject]
    public class PrepareGame
    {
        [Key(1)] public int Timestamp;
    }

    /// <summary>
    /// Empty payload types carry no data; a non-null instance serializes as an empty array, so its
    /// presence alone is the signal.
    /// </summary>
    [MessagePackObject]
    public class StartGame
    {
        
    }


    [MessagePackObject]
    public class PlayersJoined
    {

    }


    [MessagePackObject]
    public class PlayersLoaded
    {

    }


    [MessagePackObject]
    public class PlayersSpawned
    {

    }


    [MessagePackObject]
    public class UpdateGameState
    {
        [Key(1)] public GameState GameState;
    }


    [MessagePackObject]
    public class GameFinished
    {
        [Key(1)] public GameResult GameResult;
    }

    [MessagePackObject]
    public class GameResult
    {
        [Key(1)] public int WinnerTeam;
        [Key(2)] public CommonProtocol.EndGameReason EndGameReason;
    }


    [MessagePackObject]
    public class SetOwnersOfShips
    {
        [Key(1)] public Dictionary<int, int> OwnersOfShips;
    }


    [MessagePackObject]
    public class GrabShips
    {
        [Key(1)] public int[] ViewIds;
    }


    [MessagePackObject]
    public class ReleasePlayerShip
    {
        [Key(1)] public int ViewId;
    }

    [MessagePackObject]
    public class RetreiveLocalPlayerShip
    {

    }
}
