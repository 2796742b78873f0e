using System;
using System.Linq;
using System.Reflection;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using Tests.Menu;
using Tests.SharedLogic;
using Tools;
using UnityDI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Battle
{
    /// <summary>
    /// A player of the test definitions (ship_a with a gun, torpedo tubes, a rocket launcher and an
    /// aircraft), or of the definitions a test gives, whose backend is up, with the network manager
    /// the program starts. Every battle leaves the game as leaving it does: disconnected, its scenes
    /// and static state cleared.
    /// </summary>
    public abstract class BattleTest : GameTest
    {
        protected readonly SharedLogicCore Core;
        private readonly System.IO.TextWriter _Out = Console.Out;

        protected BattleTest() : this(ShipADefinitions)
        {
        }

        /// <summary>
        /// The player of the definitions that the given set-up registers and returns.
        /// </summary>
        protected BattleTest(Func<Definitions> definitions)
        {
            Definitions defs = definitions();
            SetColorConfig(ScriptableObject.CreateInstance<ColorConfig>());
            Core = SharedLogicFixture.Register(DefaultState.CreateDefaultState(defs, Guid.NewGuid()), defs);
            SetBackend("_RequestQueue", Activator.CreateInstance(typeof(RequestQueue), true));
            SetBackend("SharedLogic", Core);
            SetBackend("_ShipModule", Core.GetModule<ShipModule>());
            SetBackend("_AccountInfoModule", Core.GetModule<AccountInfoModule>());

            // The network manager starts with the program, and connects once the backend is up.
            typeof(NetworkManager).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            ((Action)typeof(global::Backend).GetField("OnInitialized", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))();
        }

        public override void Dispose()
        {
            // Leaving the battle disconnects, and stops the reconnecting.
            ApplicationManager.ForceState(ApplicationState.Menu);
            RunUntil(() => PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated);
            DestroyScene();
            foreach (FieldInfo field in typeof(ApplicationManager).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(a => !a.IsLiteral))
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            SetColorConfig(null);
            Console.SetOut(_Out);
            base.Dispose();
        }

        private static Definitions ShipADefinitions()
        {
            Definitions defs = SharedLogicFixture.Defs();
            defs.ShipDefs.Find(a => a.Id == "ship_a").ShipType = ShipType.Cruiser;
            defs.ShipWeaponDefs.Find(a => a.Id == "ship_a_gun").WeaponViewID = "gun_small";
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_torpedo", ShipId = "ship_a", WeaponType = WeaponType.Torpedo, WeaponViewID = "torpedo_tubes", IsDefault = true });
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_rocket", ShipId = "ship_a", WeaponType = WeaponType.Rocket, WeaponViewID = "rocket_launcher", IsDefault = true });
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_plane", ShipId = "ship_a", WeaponType = WeaponType.Aviation, WeaponViewID = "aircraft", IsDefault = true });
            MenuFixture.Definitions(defs);
            return defs;
        }

        private static void SetColorConfig(ColorConfig config)
        {
            typeof(SingletonScriptableObject<ColorConfig>).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        /// <summary>
        /// Opens the test level (tests/Battle/Resources/Prefabs/Battle/Level) directly, as a level
        /// opened in the editor is: GameManager starts a debug room whose server plugin is the
        /// Photon stand-in's, and twelve of the player's ship are spawned from the match data.
        /// </summary>
        protected static void StartDebugMatch()
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/Level"));
            RunUntil(() => GameManager.Instance.GameInProgress && Local != null && Local.Initialized);
        }

        protected static void RunFor(float seconds, float step = 0.05f)
        {
            for (float time = 0f; time < seconds - 0.001f; time += step)
                EngineHost.RunFrame(step);
        }

        protected static void RunUntil(Func<bool> done, float seconds = 20f)
        {
            for (float time = 0f; !done() && time < seconds; time += 0.05f)
                EngineHost.RunFrame(0.05f);
            Assert.True(done());
        }

        protected static ShipController Local => ShipController.LocalPlayerShip;

        protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    }
}
