using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using GameServerProtocol;
using Tests.SharedLogic;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>
    /// A match found through MatchmakingClient against the stand-in matchmaking server, with the
    /// Photon stand-in playing the room and its server plugin.
    /// </summary>
    public class MatchmakingTests : GameTest
    {
        private readonly List<string> _ServerLog = new List<string>();
        private Process _Server;

        public override void Dispose()
        {
            _Server.Kill();
            _Server.WaitForExit();
            UnityEngine.Object.DestroyImmediate(NetworkManager.Instance.gameObject);
            PhotonNetwork.Disconnect();
            RunFramesUntil(() => PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated, 2f);
            base.Dispose();
        }

        private static void RunFramesUntil(Func<bool> done, float seconds = 20f)
        {
            for (var wait = Stopwatch.StartNew(); !done() && wait.Elapsed.TotalSeconds < seconds;)
            {
                EngineHost.RunFrame(0.05f);
                Thread.Sleep(5);
            }
        }

        private int StartServer()
        {
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            var server = Path.Combine(AppContext.BaseDirectory, "MatchmakingServer.dll");
            _Server = new Process { StartInfo = new ProcessStartInfo("dotnet", server + " " + port) { RedirectStandardOutput = true } };
            _Server.OutputDataReceived += (s, e) => { lock (_ServerLog) _ServerLog.Add(e.Data); };
            _Server.Start();
            _Server.BeginOutputReadLine();
            for (var i = 0; i < 200 && !_ServerLog.ToArray().Any(line => line != null && line.Contains("listening")); i++)
                Thread.Sleep(50);
            return port;
        }

        [Fact]
        public void MatchFound_SetsTheLevel_AndTheRoomCarriesTheMatchBothWays()
        {
            MMServerConfig.Instance.Port = StartServer();
            // The player the backend has loaded: id, nickname and selected ship.
            var core = new SharedLogicCore(SharedLogicFixture.NewProfile(), SharedLogicFixture.Defs());
            SetBackend("_RequestQueue", Activator.CreateInstance(typeof(RequestQueue), true));
            SetBackend("_ShipModule", core.GetModule<ShipModule>());
            SetBackend("_AccountInfoModule", core.GetModule<AccountInfoModule>());
            typeof(NetworkManager).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            PhotonNetwork.AuthValues = new AuthenticationValues(global::Backend.PlayerID.ToString());
            PhotonNetwork.ConnectUsingSettings("0.0.1");
            RunFramesUntil(() => PhotonNetwork.connectedAndReady);

            global::Backend.FindMatch();
            // The clients' ship view ids come back in the match data the room's server republishes.
            RunFramesUntil(() => PhotonNetwork.inRoom && NetworkManager.Instance.MatchData.TeamData.All(a => a.ShipViewId > 0));

            var match = ServerProtocol.Serializer.Deserialize<MatchData>((byte[])PhotonNetwork.room.CustomProperties[NetworkManager.MatchDataPropertyKey]);
            Assert.All(match.TeamData, a => Assert.True(a.ShipViewId > 0));
            Assert.Equal(ApplicationManager.SceneIndexes.Level + match.MapIndex, ApplicationManager.TargetLevelIndex);
            PlayerData player = match.TeamData.Single(a => !a.IsBot);
            Assert.Equal(PhotonNetwork.player.UserId, player.UserId);
            Assert.Equal(global::Backend.Nickname, player.Nickname);
            Assert.Equal("ship_a", player.ShipData.ShipModelID);
            Assert.Equal(1, player.TeamIndex);
            // Six ships a team, one per spawn point, each with its own user id.
            Assert.Equal(12, match.TeamData.Select(a => a.UserId).Distinct().Count());
            foreach (int team in new[] { 1, 2 })
                Assert.Equal(Enumerable.Range(0, 6), match.TeamData.Where(a => a.TeamIndex == team).Select(a => a.SpawnPointIndex).OrderBy(a => a));
        }
    }
}
