// Stand-in for the game's matchmaking server. It listens on 127.0.0.1 and answers each match
// request (a PlayerData) with a MatchData: the player and bots on teams 1 and 2, on a random map.
// Each message is a 4-byte little-endian length followed by the MessagePack bytes.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GameServerProtocol;
using MessagePack;

public sealed class MatchmakingServer
{
    /// <summary>
    /// Ships per team; a level has this many spawn points per team.
    /// </summary>
    private const int TeamSize = 6;

    private readonly TcpListener _Listener;
    private readonly int _MapCount;
    private readonly Random _Random = new Random();

    public MatchmakingServer(int port, int mapCount)
    {
        _Listener = new TcpListener(IPAddress.Loopback, port);
        _MapCount = mapCount;
    }

    /// <summary>
    /// Usage: MatchmakingServer [port] [mapCount]. The client's MMServerConfig holds port 8500;
    /// the client knows three maps.
    /// </summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8500;
        int mapCount = args.Length > 1 ? int.Parse(args[1]) : 3;
        new MatchmakingServer(port, mapCount).Start();
        Console.WriteLine("Matchmaking server listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        _Listener.Start();
        Task.Run(AcceptClients);
    }

    public void Stop()
    {
        _Listener.Stop();
    }

    private async Task AcceptClients()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await _Listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                // Stop closes the listener.
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                var reader = new BinaryReader(stream);
                var player = MessagePackSerializer.Deserialize<PlayerData>(reader.ReadBytes(reader.ReadInt32()));

                byte[] response = MessagePackSerializer.Serialize(CreateMatchData(player));
                var writer = new BinaryWriter(stream);
                writer.Write(response.Length);
                writer.Write(response);
                writer.Flush();
                Console.WriteLine("Match made for " + player.Nickname + " (" + player.UserId + ")");
            }
            catch (Exception exception)
            {
                Console.WriteLine("Match request failed: " + exception.Message);
            }
        }
    }

    /// <summary>
    /// The player takes team 1's first spawn point, and bots sailing the player's ship take the
    /// rest of teams 1 and 2. ShipViewId stays 0: the clients allocate the view ids in the room.
    /// </summary>
    private MatchData CreateMatchData(PlayerData player)
    {
        var teamData = new PlayerData[TeamSize * 2];
        player.TeamIndex = 1;
        player.SpawnPointIndex = 0;
        player.IsBot = false;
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

        int mapIndex;
        lock (_Random)
        {
            mapIndex = _Random.Next(_MapCount);
        }
        return new MatchData { MapIndex = mapIndex, TeamData = teamData };
    }
}
