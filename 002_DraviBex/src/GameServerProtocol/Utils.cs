/*
 * Holds MessagePack types shared by both message directions, plus the match setup records.
 */
using System;
using System.Collections.Generic;
using MessagePack;


namespace GameServerProtocol
{
    [MessagePackObject]
    public class GameState
    {
        [Key(1)] public Dictionary<int, int> TeamScores;
    }

    [MessagePackObject]
    public class UpdateControlPointOwners
    {
        [Key(1)] public Dictionary<int, int> ControlPointOwners;
    }

    /// <summary>
    /// Unlike the message types, MatchData and PlayerData number keys from 0, so their arrays have
    /// no leading nil slot. TeamData is an array of per-player records, each carrying its own team
    /// index.
    /// </summary>
    [MessagePackObject]
    public class MatchData
    {
        [Key(0)] public int          MapIndex;
        [Key(1)] public PlayerData[] TeamData;
    }

    [MessagePackObject]
    public class PlayerData
    {
        [Key(0)] public int              TeamIndex;
        [Key(1)]  public int             SpawnPointIndex;
        [Key(2)] public Guid             PlayerId;
        [Key(3)] public string           UserId;
        [Key(4)] public bool             IsBot;
        [Key(5)] public CommonProtocol.ShipData ShipData;
        [Key(6)] public string           Nickname;
        [Key(7)] public int              ShipViewId;
    }
}
