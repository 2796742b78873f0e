using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonProtocol;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using Tests.SharedLogic;
using Tools;
using Tools.Localization;
using UnityDI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Battle
{
    /// <summary>
    /// The battle jobs in a match of the test level (tests/Battle/Resources/Prefabs/Battle/Level),
    /// opened directly as a level opened in the editor is: GameManager starts a debug room whose
    /// server plugin is the Photon stand-in's, and twelve ship_a are spawned from the match data.
    /// </summary>
    public class BattleJobTests : GameTest
    {
        private readonly SharedLogicCore _Core;

        public BattleJobTests()
        {
            var log = new System.IO.StreamWriter("/tmp/bj_log.txt", true) { AutoFlush = true }; Console.SetError(log); Console.SetOut(log); Console.Error.WriteLine("=== TEST " + GetType());
            Definitions defs = SharedLogicFixture.Defs();
            defs.ShipDefs.Find(a => a.Id == "ship_a").ShipType = ShipType.Cruiser;
            defs.ShipWeaponDefs.Find(a => a.Id == "ship_a_gun").WeaponViewID = "gun_a";
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_torpedo", ShipId = "ship_a", WeaponType = WeaponType.Torpedo, WeaponViewID = "torpedo_a", IsDefault = true });
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_rocket", ShipId = "ship_a", WeaponType = WeaponType.Rocket, WeaponViewID = "rocket_a", IsDefault = true });
            defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = "ship_a_plane", ShipId = "ship_a", WeaponType = WeaponType.Aviation, WeaponViewID = "plane_a", IsDefault = true });
            defs.OnAfterDeserialize();

            var definitions = new GameObject("Definitions").AddComponent<DefinitionsContainer>();
            typeof(DefinitionsContainer).GetField("_Definitions", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definitions, defs);
            typeof(DefinitionsContainer).GetField("_localizationDefContainer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definitions, new LocalizationDefContainer());
            ContainerHolder.Container.RegisterInstance(definitions);
            ContainerHolder.Container.RegisterInstance(new LocalizationData());
            SetColorConfig(ScriptableObject.CreateInstance<ColorConfig>());
            ContainerHolder.Container.RegisterUnitySingleton<CommandProcessor>();
            _Core = new SharedLogicCore(DefaultState.CreateDefaultState(defs, Guid.NewGuid()), defs);
            ContainerHolder.Container.RegisterInstance<ISharedLogic>(_Core);
            SetBackend("_RequestQueue", Activator.CreateInstance(typeof(RequestQueue), true));
            SetBackend("SharedLogic", _Core);
            SetBackend("_ShipModule", _Core.GetModule<ShipModule>());
            SetBackend("_AccountInfoModule", _Core.GetModule<AccountInfoModule>());

            // The network manager starts with the program, and connects once the backend is up.
            typeof(NetworkManager).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            ((Action)typeof(global::Backend).GetField("OnInitialized", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))();
        }

        public override void Dispose()
        {
            // Leaving the battle disconnects, and stops the reconnecting.
            ApplicationManager.ForceState(ApplicationState.Menu);
            RunUntil(() => PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated);
            // Ships, control points and spawn points keep static registries that their OnDestroy clears.
            foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(a => a.parent == null).ToList())
                Object.DestroyImmediate(root.gameObject);
            typeof(ApplicationManager).GetField("_State", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ApplicationState.None);
            SetColorConfig(null);
            base.Dispose();
        }

        private static void SetColorConfig(ColorConfig config)
        {
            typeof(SingletonScriptableObject<ColorConfig>).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        private static void RunFor(float seconds, float step = 0.05f)
        {
            for (float time = 0f; time < seconds - 0.001f; time += step)
                EngineHost.RunFrame(step);
        }

        private static void RunUntil(Func<bool> done, float seconds = 20f)
        {
            for (float time = 0f; !done() && time < seconds; time += 0.05f)
                EngineHost.RunFrame(0.05f);
            Assert.True(done());
        }

        private static ShipController Local => ShipController.LocalPlayerShip;

        /// <summary>
        /// Ships in the order of the match data: the player, team 1's bots, then team 2 (ship 6 is
        /// straight ahead of the player, 120 away).
        /// </summary>
        private static ShipController Ship(int index) => ShipController.AllShips[index];

        private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        private static void Click<T>() where T : Component => Find<T>().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        private static List<T> Pooled<T>() where T : Component => PoolHost.Instance.GetComponentsInChildren<T>(true).ToList();

        private static void StartDebugMatch()
        {
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Battle/Level"));
            RunUntil(() => GameManager.Instance.GameInProgress && Local != null && Local.Initialized);
        }

        [Fact]
        public void SpawnShips_FromTheMatchData_WithStatsWeaponsAbilityAndControllers()
        {
            StartDebugMatch();

            Assert.Equal(12, ShipController.AllShips.Count);
            Assert.Equal(1, Local.TeamIndex);
            Assert.Equal(new Vector3(-75f, 0f, 0f), Local.transform.position);
            Assert.Equal(1200f, Local.MaxHealth);
            Assert.Equal(new[] { WeaponType.Cannon, WeaponType.Torpedo, WeaponType.Rocket, WeaponType.Aviation }.OrderBy(a => a), Local.AvailableWeapons.OrderBy(a => a));
            Assert.Equal(150f, Local.TurretController.MaxFireRange);
            Assert.IsType<AccelerateAbility>(Local.AbilityController.Abilities.Single());
            Assert.Equal(11, ShipController.AllShips.Count(a => a.GetComponent<AIController>() != null));
            Assert.All(ShipController.AllShips, a => Assert.True(a.PhotonView.isMine));
        }

        [Fact]
        public void Steer_ThrottleAndRudderButtonsDriveTheEngine()
        {
            StartDebugMatch();
            Transform throttle = Find<ThrottleAxis>().transform, rudder = Find<RudderAxis>().transform;

            throttle.GetChild(0).GetComponent<NavigationButton>().OnPointerDown(null);
            throttle.GetChild(0).GetComponent<NavigationButton>().OnPointerUp(null);
            rudder.GetChild(0).GetComponent<NavigationButton>().OnPointerDown(null);
            RunFor(2f);

            // One step of four ahead, the rudder hard to starboard: the ship gathers way and turns right.
            Assert.Equal(0.25f, Local.Throttle);
            Assert.Equal(1f, Local.Rudder);
            Assert.True(Local.Speed > 0f);
            Assert.True(Local.Rigidbody.angularVelocity.y > 0f);
            rudder.GetChild(0).GetComponent<NavigationButton>().OnPointerUp(null);
            Assert.Equal(0f, Local.Rudder);
        }

        [Fact]
        public void AimAndCamera_TheCameraFollowsThePlayer_FocusesTheShipAhead_AndTurnsWithADrag()
        {
            StartDebugMatch();
            RunFor(0.5f);
            CameraArm arm = CameraArm.Instance;

            Assert.Same(Local, arm.FollowShip);
            Assert.True(arm.transform.position.z < Local.transform.position.z);
            Assert.Same(Ship(6), FocusController.Instance.FocusedShip);
            Assert.Same(Ship(6), Local.AimTarget);
            Assert.True(Local.AimDirection.z > 0.9f);

            arm.SetTouchDelta(new Vector2(50f, 0f));
            RunFor(0.15f);
            arm.SetTouchDelta(Vector2.zero);
            Assert.True(Vector3.SignedAngle(Vector3.forward, arm.LookDirection, Vector3.up) > 20f);
        }

        [Fact]
        public void MainGuns_TheFireButtonFiresTheTurretsShells_WhichDamageWhatTheyHit()
        {
            StartDebugMatch();
            RunUntil(() => Local.TurretController.LockedAtTarget);

            Click<FireButton>();
            RunFor(0.1f);

            List<BulletProjectile> shells = Pooled<BulletProjectile>().Where(a => a.gameObject.activeSelf).ToList();
            Assert.Equal(2, shells.Count);
            // The gun's 100 damage is split over its two barrels.
            Assert.All(shells, a => Assert.Equal(50f, a.ProjectileDamage.Ammount));
            Assert.Single(Pooled<FireEffect>());
            Assert.Equal(1f, Local.TurretController.Weapons.Single().NormalizedRechargeTime, 1);

            // The engine stand-in's raycasts find no collider, so the shell is put on its target here.
            shells[0].PerformHit(Ship(6));
            Assert.Equal(1150f, Ship(6).Health);
            Assert.Equal(50d, PlayerController.LocalPlayer.BattleStats.Damage);
            RunUntil(() => !shells[1].gameObject.activeSelf);
            Assert.Contains(Pooled<ParticleEffect>(), a => a.name.StartsWith("WaterHit"));
        }

        [Fact]
        public void Torpedoes_ABotsSalvoRunsAlongItsAim_AndWarnsThePlayerItHeadsFor()
        {
            StartDebugMatch();
            // The bot beside the player aims its tubes to port, at the player 30 away.
            ShipController bot = Ship(1);
            bot.SetWeaponType(WeaponType.Torpedo);
            bot.SetAimDirection(Vector3.left);
            bot.SetAimDistance(30f);
            RunUntil(() => bot.TorpedoController.SelectedTorpedoWeapon != null && bot.TorpedoController.SelectedTorpedoWeapon.LockedAtTarget);

            bot.Fire();
            RunFor(0.5f);

            Assert.Equal(2, TorpedoController.ActiveTorpedoes.Count);
            Assert.All(TorpedoController.ActiveTorpedoes, a => Assert.Same(bot, a.ProjectileDamage.Instigator));
            Assert.All(TorpedoController.ActiveTorpedoes, a => Assert.True(a.transform.position.x < bot.transform.position.x));
            Assert.True(PlayerController.LocalPlayer.TorpedoCollisionDetector.Detected);
        }

        [Fact]
        public void Rockets_FlyToTheAimPoint()
        {
            StartDebugMatch();
            ShipController bot = Ship(1);
            bot.SetWeaponType(WeaponType.Rocket);
            bot.SetAimDirection(Vector3.forward);
            bot.SetAimDistance(40f);

            Assert.True(bot.Fire());
            RunFor(0.2f);
            List<RocketProjectile> rockets = RocketController.ActiveRockets.ToList();
            Assert.Equal(2, rockets.Count);
            RunUntil(() => RocketController.ActiveRockets.Count == 0, 10f);

            // They come down on the water around the aim point, each leaving its trail behind.
            Vector3 aim = bot.transform.position + Vector3.forward * 40f;
            Assert.All(rockets, a => Assert.True(Vector3.Distance(Vector3.ProjectOnPlane(a.transform.position, Vector3.up), aim) < 15f));
            RunFor(1.5f);
            Assert.All(Pooled<TrailEffect>(), a => Assert.False(a.gameObject.activeSelf));
        }

        [Fact]
        public void Aircraft_FliesToTheTarget_DamagesItOnArrival_AndReturns()
        {
            StartDebugMatch();
            ShipController bot = Ship(1);
            bot.SetWeaponType(WeaponType.Aviation);
            bot.SetAimTarget(Ship(6));
            RunFor(0.1f);

            Assert.True(bot.Fire());
            RunUntil(() => Ship(6).Health < Ship(6).MaxHealth);

            Assert.Equal(1200f - 80f, Ship(6).Health);
            AviationProjectile plane = AviationController.ActiveAviation.Single();
            RunUntil(() => !plane.gameObject.activeSelf);
            // Back on its carrier's deck.
            Assert.True(Vector3.Distance(plane.transform.position, bot.AviationController.Weapons.Single().transform.position) < 3f);
        }

        [Fact]
        public void WeaponSwitch_TheButtonSelectsTheNextWeapon()
        {
            StartDebugMatch();
            RunFor(0.2f);
            Assert.Equal(WeaponType.Cannon, Local.WeaponType);

            Click<WeaponSwitchButton>();
            Assert.Equal(WeaponType.Torpedo, Local.WeaponType);
            // Its preview shows the weapon a click selects now.
            Assert.True(Find<WeaponSwitchButton>().transform.Find("Preview/Cannon").gameObject.activeSelf);
            Click<WeaponSwitchButton>();
            Assert.Equal(WeaponType.Cannon, Local.WeaponType);
        }

        [Fact]
        public void AutomaticGuns_ShipsInReachShootEachOther()
        {
            StartDebugMatch();
            Ship(6).transform.position = Local.transform.position + new Vector3(0f, 0f, 20f);
            RunFor(1f);

            // 20 anti-ship power a shell.
            Assert.True(Local.Health <= Local.MaxHealth - 20f);
            Assert.True(Ship(6).Health <= Ship(6).MaxHealth - 20f);
            Assert.Same(Ship(6), Local.GetComponentInChildren<AntiShipController>().Target);
        }
    }
}
