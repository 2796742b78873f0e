using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using UnityDI;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (the engine, the container, PlayerPrefs, Backend), so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts and ends as the game does at a fresh start: a new engine, container and
    /// PlayerPrefs, Backend not initialized and no command processor cached by the client. A
    /// stand-in server the test started is stopped at its end.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly List<string> _ServerLog = new List<string>();
        private Process _Server;

        protected GameTest()
        {
            Reset();
        }

        public virtual void Dispose()
        {
            if (_Server != null)
            {
                _Server.Kill();
                _Server.WaitForExit();
            }
            Reset();
        }

        private static void Reset()
        {
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            ContainerHolder.Container = new Container();
            typeof(SharedLogicCommand).GetField("_commandProcessor", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (var field in typeof(Backend).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }

        /// <summary>
        /// Destroys every object at once, for the static registries their OnDestroy clears (ships,
        /// control points, spawn points).
        /// </summary>
        protected static void DestroyScene()
        {
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(a => a.parent == null).ToList())
                UnityEngine.Object.DestroyImmediate(root.gameObject);
        }

        protected static int FreePort()
        {
            var portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();
            return port;
        }

        /// <summary>
        /// Starts a stand-in server of the test output (BackendServer.dll, MatchmakingServer.dll)
        /// on the port, and waits until it listens.
        /// </summary>
        protected void StartServer(string program, int port, params string[] options)
        {
            var server = Path.Combine(AppContext.BaseDirectory, program);
            _Server = new Process { StartInfo = new ProcessStartInfo("dotnet", server + " " + port + " " + string.Join(" ", options)) { RedirectStandardOutput = true } };
            _Server.OutputDataReceived += (s, e) => { lock (_ServerLog) _ServerLog.Add(e.Data); };
            _Server.Start();
            _Server.BeginOutputReadLine();
            for (var i = 0; i < 200 && !ServerLogged("listening"); i++)
                Thread.Sleep(50);
        }

        protected bool ServerLogged(string text)
        {
            lock (_ServerLog)
                return _ServerLog.Exists(line => line != null && line.Contains(text));
        }

        /// <summary>
        /// Runs frames of 0.05 s, with the real clock going on beside them for the servers and
        /// the network, until done or for the given real seconds; tells whether it is done.
        /// </summary>
        protected static bool RunFramesUntil(Func<bool> done, float seconds = 20f)
        {
            for (var wait = Stopwatch.StartNew(); !done() && wait.Elapsed.TotalSeconds < seconds;)
            {
                EngineHost.RunFrame(0.05f);
                Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>
        /// Sets a static member of Backend that only its start sets.
        /// </summary>
        protected static void SetBackend(string name, object value)
        {
            var property = typeof(Backend).GetProperty(name);
            if (property != null)
                property.SetValue(null, value);
            else
                typeof(Backend).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        /// <summary>
        /// Sets Backend up over the shared logic as its start does once the profile has loaded.
        /// </summary>
        protected static void SetBackend(SharedLogicCore core)
        {
            SetBackend("SharedLogic", core);
            SetBackend("_ShipModule", core.GetModule<ShipModule>());
            SetBackend("_AccountInfoModule", core.GetModule<AccountInfoModule>());
            SetBackend("Initialized", true);
        }
    }
}
