using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using GameServerProtocol;
using UnityEngine;

namespace BackendTools
{
    /// <summary>
    /// Client of the matchmaking server. It sends the player's PlayerData (id, nickname, selected
    /// ship) and gets back the MatchData of the match: both teams with their bots, and the map.
    /// Each message travels over TCP as a 4-byte little-endian length and the MessagePack bytes.
    /// </summary>
    public class MatchmakingClient : MonoBehaviour
    {
        private const string ConnectingStatus = "Matchmaking/Connecting";
        private const string SearchingStatus = "Matchmaking/Searching";
        private const string MatchFoundStatus = "Matchmaking/MatchFound";

        /// <summary>
        /// Ships per team; a level has this many spawn points per team.
        /// </summary>
        private const int TeamSize = 6;

        private static MatchmakingClient _Instance;

        private TcpClient _Client;
        private Task _ConnectTask;
        private Coroutine _MatchTask;

        public static MatchmakingClient Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = ApplicationBehaviourConstructor.InstantiateBehaviour<MatchmakingClient>();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Localization key of the search state; null until a search starts or after it stops.
        /// </summary>
        public string Status { get; private set; }

        public void Connect()
        {
            Status = ConnectingStatus;
            MMServerConfig config = MMServerConfig.Instance;
            _Client = new TcpClient();
            _ConnectTask = _Client.ConnectAsync(config.GetServerAddress(), config.Port);
        }

        /// <summary>
        /// On a match the target level is set and the match's room created; a failure aborts the
        /// loading.
        /// </summary>
        public void RequestMatch()
        {
            _MatchTask = StartCoroutine(RequestMatchTask(ServerProtocol.Serializer.Serialize(CreatePlayerData())));
        }

        /// <summary>
        /// Stops the running search, e.g. when the loading is aborted.
        /// </summary>
        public static void Terminate()
        {
            if (_Instance == null)
                return;

            if (_Instance._MatchTask != null)
                _Instance.StopCoroutine(_Instance._MatchTask);

            _Instance._MatchTask = null;
            _Instance.CloseConnection();
            _Instance.Status = null;
        }

        /// <summary>
        /// The match of a level opened directly, made here without the server: the player and bots
        /// on the opened level.
        /// </summary>
        public static MatchData GetDebugMatchData()
        {
            return CreateMatchData(ApplicationManager.TargetLevelIndex - ApplicationManager.SceneIndexes.Level, CreatePlayerData());
        }

        private static PlayerData CreatePlayerData()
        {
            return new PlayerData
            {
                PlayerId = Backend.PlayerID,
                // The Photon UserId, which NetworkConnector sets from the same id.
                UserId = Backend.PlayerID.ToString(),
                Nickname = Backend.Nickname,
                ShipData = Backend.SelectedShip
            };
        }

        /// <summary>
        /// The player takes team 1's first spawn point, and bots sailing the player's ship take
        /// the rest of teams 1 and 2.
        /// </summary>
        private static MatchData CreateMatchData(int mapIndex, PlayerData player)
        {
            var teamData = new PlayerData[TeamSize * 2];
            player.TeamIndex = 1;
            teamData[0] = player;

            for (int i = 1; i < teamData.Length; i++)
            {
                Guid botId = Guid.NewGuid();
                teamData[i] = new PlayerData
                {
                    TeamIndex = i < TeamSize ? 1 : 2,
                    SpawnPointIndex = i % TeamSize,
                    PlayerId = botId,
                    UserId = botId.ToString(),
                    IsBot = true,
                    ShipData = player.ShipData,
                    Nickname = "Bot " + i
                };
            }

            return new MatchData { MapIndex = mapIndex, TeamData = teamData };
        }

        private IEnumerator RequestMatchTask(byte[] request)
        {
            yield return new WaitUntil(() => _ConnectTask.IsCompleted);
            Status = SearchingStatus;

            TcpClient client = _Client;
            Task connectTask = _ConnectTask;
            // The server answers once it has made the match, so the exchange runs off the main
            // thread.
            Task<byte[]> exchange = Task.Run(async () =>
            {
                await connectTask;
                return Exchange(client.GetStream(), request);
            });
            yield return new WaitUntil(() => exchange.IsCompleted);

            _MatchTask = null;
            CloseConnection();

            if (exchange.IsFaulted)
            {
                ApplicationManager.AbortLoading("Matchmaking failed: " + exchange.Exception.GetBaseException().Message);
                yield break;
            }

            MatchData matchData = ServerProtocol.Serializer.Deserialize<MatchData>(exchange.Result);
            Status = MatchFoundStatus;

            ApplicationManager.SetTargetLevelIndex(ApplicationManager.SceneIndexes.Level + matchData.MapIndex);
            NetworkManager.Instance.CreateRoom(Guid.NewGuid().ToString(), matchData);
        }

        private static byte[] Exchange(NetworkStream stream, byte[] request)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(request.Length);
            writer.Write(request);
            writer.Flush();

            var reader = new BinaryReader(stream);
            return reader.ReadBytes(reader.ReadInt32());
        }

        private void CloseConnection()
        {
            if (_Client != null)
            {
                _Client.Close();
                _Client = null;
            }
        }
    }
}
