using System;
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
        public override void Dispose()
        {
            // Its OnDisable takes its handlers off the static events of Photon and ApplicationManager.
            if (NetworkManager.Instance != null)
                UnityEngine.Object.DestroyImmediate(NetworkManager.Instance.gameObject);
            base.Dispose();
        }

        [Fact]
        public void Start_ReachesBackendInitialized_WithTheProfileOverTheDefinitions()
        {
            var port = FreePort();
            StartServer("BackendServer.dll", port);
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
