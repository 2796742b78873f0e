// Stand-in for the room's server plugin "DWGamePlugin" (the game's own Photon server plugin, not rebuilt here): it
// takes the clients' code-11 messages and answers each plainly with the code-10 message the client waits for next,
// republishes the match data with the ships' view ids, and keeps the match's score and clock.
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using ExitGames.Client.Photon;
using GameServerProtocol;
using MessagePack;

internal sealed class DWGamePlugin
{
    public const string Name = "DWGamePlugin";

    private const byte ServerMessageEventCode = 10;
    private const byte ClientMessageEventCode = 11;
    /// <summary>
    /// Teams are 1 and 2, as the client counts them.
    /// </summary>
    private static readonly int[] _Teams = { 1, 2 };

    private readonly Room _Room;
    private readonly MatchData _MatchData;
    private readonly Dictionary<int, int> _ControlPointOwners = new Dictionary<int, int>();
    private readonly Dictionary<int, int> _TeamScores = _Teams.ToDictionary(team => team, team => 0);
    private readonly HashSet<int> _DeadShips = new HashSet<int>();

    private bool _Joined;
    private bool _Prepared;
    private int? _StartGameTime;
    private int? _StartedTime;
    private int _NextScoreTime;
    private bool _Finished;

    public DWGamePlugin(Room room)
    {
        _Room = room;
        _MatchData = MessagePackSerializer.Deserialize<MatchData>((byte[])room.CustomProperties[NetworkManager.MatchDataPropertyKey]);
    }

    #region Room hooks

    /// <summary>
    /// Every player of the room has joined once the only client is in, so the match data goes out with
    /// PlayersJoined. A client back in the room is the only one to host the ships again, so it is given
    /// every ship of the match.
    /// </summary>
    public void OnJoin()
    {
        PublishMatchData();
        Send(new ServerMessage { PlayersJoined = new PlayersJoined() });

        if (_Joined)
            Send(new ServerMessage { SetOwnersOfShips = new SetOwnersOfShips { OwnersOfShips = _MatchData.TeamData.ToDictionary(playerData => playerData.ShipViewId, playerData => PhotonNetwork.player.ID) } });

        _Joined = true;
    }

    /// <summary>
    /// The clients write the view ids of their ships as "ShipViewId_&lt;UserId&gt;"; they are copied into the match
    /// data, which the clients read.
    /// </summary>
    public void OnSetProperties(Hashtable changes)
    {
        bool changed = false;

        foreach (PlayerData playerData in _MatchData.TeamData)
        {
            object shipViewId = changes[SpawnShipsController.GetShipViewIdPropertyKey(playerData.UserId)];

            if (shipViewId != null)
            {
                playerData.ShipViewId = (int)shipViewId;
                changed = true;
            }
        }

        if (changed)
            PublishMatchData();
    }

    /// <summary>
    /// Takes the client-to-server messages (code 11) and keeps them from the other clients; other events pass.
    /// </summary>
    public bool OnRaiseEvent(byte eventCode, object content)
    {
        if (eventCode != ClientMessageEventCode)
            return false;

        ClientMessage message = MessagePackSerializer.Deserialize<ClientMessage>((byte[])content);

        if (message.PlayerLoaded != null)
            Send(new ServerMessage { PlayersLoaded = new PlayersLoaded() });

        // With one client, its ships are all the ships spawned.
        if (message.PlayerSpawned != null && !_Prepared)
            PrepareGame(GameManager.PrepareCountdown);

        if (message.InitializeGame != null)
        {
            foreach (int controlPointId in message.InitializeGame.ControlPointIds)
                _ControlPointOwners[controlPointId] = -1;

            SendControlPointOwnersAndScores();
        }

        if (message.UpdateControlPointOwners != null)
        {
            foreach (var pair in message.UpdateControlPointOwners.ControlPointOwners)
                _ControlPointOwners[pair.Key] = pair.Value;

            SendControlPointOwnersAndScores();
        }

        // A debug room starts at once, without the loading handshake.
        if (message.JumpStartGame != null && !_Prepared)
        {
            Send(new ServerMessage { PlayersLoaded = new PlayersLoaded() });
            PrepareGame(0f);
        }

        if (message.ShipDeath != null)
            OnShipDeath(message.ShipDeath.ViewId);

        return true;
    }

    #endregion

    #region Match

    private void PrepareGame(float countdown)
    {
        _Prepared = true;
        _StartGameTime = PhotonNetwork.ServerTimestamp + (int)(countdown * 1000f);
        Send(new ServerMessage { PrepareGame = new PrepareGame { Timestamp = PhotonNetwork.ServerTimestamp } });
    }

    /// <summary>
    /// Called every frame: starts the game when the countdown is over, then adds each team a point a second for
    /// every control point it owns, and ends the match at the target score or the time limit.
    /// </summary>
    public void Update()
    {
        int now = PhotonNetwork.ServerTimestamp;

        if (_StartGameTime.HasValue && now >= _StartGameTime.Value)
        {
            _StartGameTime = null;
            _StartedTime = now;
            _NextScoreTime = now + 1000;
            Send(new ServerMessage { StartGame = new StartGame() });
        }

        if (!_StartedTime.HasValue || _Finished || now < _NextScoreTime)
            return;

        _NextScoreTime += 1000;
        bool scored = false;

        foreach (int owner in _ControlPointOwners.Values)
        {
            if (_TeamScores.ContainsKey(owner))
            {
                _TeamScores[owner]++;
                scored = true;
            }
        }

        if (scored)
            SendScores();

        int leader = _Teams.OrderByDescending(team => _TeamScores[team]).First();

        if (_TeamScores[leader] >= GameManager.TargetScore)
        {
            FinishGame(leader, EndGameReason.PointsReached);
        }
        else if (now - _StartedTime.Value >= (int)(GameManager.GameDuration * 1000f))
        {
            bool draw = _Teams.All(team => _TeamScores[team] == _TeamScores[leader]);
            FinishGame(draw ? -1 : leader, EndGameReason.TimeOut);
        }
    }

    /// <summary>
    /// A team whose ships have all sunk loses the match.
    /// </summary>
    private void OnShipDeath(int viewId)
    {
        _DeadShips.Add(viewId);

        foreach (int team in _Teams)
        {
            var teamShips = _MatchData.TeamData.Where(playerData => playerData.TeamIndex == team).ToList();

            if (!_Finished && teamShips.Count > 0 && teamShips.All(playerData => _DeadShips.Contains(playerData.ShipViewId)))
                FinishGame(_Teams.First(other => other != team), EndGameReason.TeamFullyDefeated);
        }
    }

    private void FinishGame(int winnerTeam, EndGameReason reason)
    {
        _Finished = true;
        Send(new ServerMessage { GameFinished = new GameFinished { GameResult = new GameResult { WinnerTeam = winnerTeam, EndGameReason = reason } } });
    }

    #endregion

    #region Sending

    private void SendControlPointOwnersAndScores()
    {
        Send(new ServerMessage { UpdateControlPointOwners = new UpdateControlPointOwners { ControlPointOwners = new Dictionary<int, int>(_ControlPointOwners) } });
        SendScores();
    }

    private void SendScores()
    {
        Send(new ServerMessage { UpdateGameState = new UpdateGameState { GameState = new GameState { TeamScores = new Dictionary<int, int>(_TeamScores) } } });
    }

    private void PublishMatchData()
    {
        var changes = new Hashtable { { NetworkManager.MatchDataPropertyKey, MessagePackSerializer.Serialize(_MatchData) } };
        PhotonNetwork.SendRoomPropertiesChanged(_Room, changes);
    }

    private void Send(ServerMessage message)
    {
        PhotonNetwork.SendEvent(_Room, ServerMessageEventCode, MessagePackSerializer.Serialize(message), 0);
    }

    #endregion
}
