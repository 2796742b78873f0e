using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DraviBex.ClientConfig;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The start as the host runs it: the game's [RuntimeInitializeOnLoadMethod] methods, then
    /// frames, against the stand-in backend server on a free port, with the game's own Resources.
    /// </summary>
    public class StartTests : GameTest
    {
        private readonly List<string> _ServerLog = new List<string>();
        private Process _Server;

        public override void Dispose()
        {
            if (_Server != null)
            {
                _Server.Kill();
                _Server.WaitForExit();
            }
            // Its OnDisable takes its handlers off the static events of Photon and ApplicationManager.
            if (NetworkManager.Instance != null)
                UnityEngine.Object.DestroyImmediate(NetworkManager.Instance.gameObject);
            base.Dispose();
        }

        private int StartServer()
        {
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            var port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            var server = Path.Combine(AppContext.BaseDirectory, "BackendServer.dll");
            _Server = new Process { StartInfo = new ProcessStartInfo("dotnet", server + " " + port) { RedirectStandardOutput = true } };
            _Server.OutputDataReceived += (s, e) => { lock (_ServerLog) _ServerLog.Add(e.Data); };
            _Server.Start();
            _Server.BeginOutputReadLine();
            for (var i = 0; i < 200 && !ServerLogged("listening"); i++)
                Thread.Sleep(50);
            return port;
        }

        private bool ServerLogged(string text)
        {
            lock (_ServerLog)
                return _ServerLog.Exists(line => line != null && line.Contains(text));
        }

        private static void RunFramesUntil(Func<bool> done, float seconds = 20f)
        {
            for (var wait = Stopwatch.StartNew(); !done() && wait.Elapsed.TotalSeconds < seconds;)
            {
                EngineHost.RunFrame(0.05f);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void Start_ReachesBackendInitialized_WithTheProfileOverTheDefinitions()
        {
            var port = StartServer();
            // The asset is kept once loaded, so the game's Config resolves to this one.
            Resources.Load<Config>("Config").ServerUrl = "http://127.0.0.1:" + port + "/";

            EngineHost.SceneCount = ApplicationManager.SceneIndexes.ClearSkyLevel + 1;
            EngineHost.Start(typeof(ApplicationManager).Assembly, typeof(SharedLogicCore).Assembly);
            RunFramesUntil(() => global::Backend.Initialized);

            Assert.True(global::Backend.Initialized);
            Assert.Same(global::Backend.SharedLogic, ContainerHolder.Container.Resolve<ISharedLogic>());
            Assert.True(ServerLogged(global::Backend.PlayerID + ": profile sent"));
            // The default ship and the nickname come from the definitions in Resources.
            var defs = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs;
            Assert.Equal("ship_destroyer", global::Backend.SelectedShip.ShipModelID);
            Assert.True(defs.ShipDefDict[global::Backend.SelectedShip.ShipModelID].IsDefault);
            Assert.Contains(defs.NickGenerationDefs, a => global::Backend.Nickname.StartsWith(a.Adjective, StringComparison.OrdinalIgnoreCase));
            var currency = global::Backend.SharedLogic.GetModule<CurrencyModule>();
            Assert.Equal(5000, currency.Soft);
            Assert.Equal(150, currency.Hard);
            // The battle reward is transferred at start, and the command goes on to the server.
            RunFramesUntil(() => ServerLogged("command 333253238"));
            Assert.True(ServerLogged(global::Backend.PlayerID + ": command 333253238"));
        }
    }
}
