/*
 * Builds each battle piece straight from GameObjects and Definitions, advances time by hand
 * through EngineHost.RunFrame, then asserts on the numbers that result. Ships made by Ship and
 * other objects added to _Objects are destroyed in Dispose before the base class is disposed, so
 * the next test starts with empty registries. RunFor sets the pace of each timed check by stepping
 * the engine in fixed frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using MessagePack;
using Tests.Menu;
using Tests.SharedLogic;
using Tools.BehaviourTree;
using UnityDI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Battle
{
    /// <summary>
    /// The battle rules that run without a level scene: the bots' tree, a shot's flight, ship stats,
    /// the battle reward and control-point capture. They share the engine, so they run one at a time.
    /// </summary>
    public class BattleRuleTests : GameTest
    {
        /// <summary>
        /// Fails or succeeds as told, and records what the tree hands it in Init.
        /// </summary>
        private class ProbeTask : Task
        {
            /// <summary>
            /// Run returns whatever this field holds, so the test can flip the branch from failing
            /// to succeeding. Failure is the default so the selector first falls through to the
            /// wait.
            /// </summary>
            public TaskStatus Status = TaskStatus.Failure;
            /// <summary>
            /// Set in Init, so the test can check that a blackboard assigned after AddChild still
            /// reaches a task built before it.
            /// </summary>
            public Blackboard InitBlackboard;

            public override void Init() { InitBlackboard = BehaviourTree.Blackboard; }
            public override void Begin() { }
            public override TaskStatus Run() { return Status; }
        }

        /// <summary>
        /// Objects each test creates that must go through OnDestroy; Dispose destroys every one.
        /// </summary>
        private readonly List<GameObject> _Objects = new List<GameObject>();

        public override void Dispose()
        {
            // Ships and control points keep static registries that only their OnDestroy clears.
            _Objects.ForEach(Object.DestroyImmediate);
            base.Dispose();
        }

        private static void RunFor(float seconds, float step = 0.1f)
        {
            // The 0.001 margin absorbs float drift in the running sum, so 2 s at 0.1 runs 20
            // frames, not a 21st when the sum lands just under 2.
            for (float time = 0f; time < seconds - 0.001f; time += step)
                EngineHost.RunFrame(step);
        }

        private ShipController Ship(int team, Vector3 position)
        {
            // Kept inactive until the team and position are set, because Unity delays Awake and
            // OnEnable on an inactive object until SetActive(true).
            var go = new GameObject("Ship");
            go.SetActive(false);
            new GameObject("View").transform.SetParent(go.transform);
            go.AddComponent<MeshCollider>().sharedMesh = new Mesh();
            var ship = go.AddComponent<ShipController>();
            ship.TeamIndex = team;
            go.transform.position = position;
            go.SetActive(true);
            _Objects.Add(go);
            return ship;
        }

        [Fact]
        public void BotTree_SelectorFallsBackToAWaitThatRunsUntilItsDelay()
        {
            // Selector over a sequence that holds the probe, then a 1 s wait. The probe fails, so
            // the sequence fails and the selector falls to the wait, which reports Running.
            var tree = new BehaviourTree();
            var selector = tree.AddChild<SelectorTask>();
            var probe = selector.AddChild<SequenceTask>().AddChild<ProbeTask>();
            var wait = selector.AddChild<WaitTask>();
            wait.Delay = 1f;
            // As BehaviourTreeExecutor does: the blackboard comes after the tree is built.
            tree.Blackboard = new Blackboard();

            Assert.Equal(TaskStatus.Running, tree.UpdateTask());
            Assert.Same(tree.Blackboard, probe.InitBlackboard);
            // Only 0.6 s into the 1 s delay, so the wait is still running.
            EngineHost.RunFrame(0.6f);
            Assert.Equal(TaskStatus.Running, tree.UpdateTask());
            // A running wait is not begun again, so its delay runs out.
            EngineHost.RunFrame(0.6f);
            // 1.2 s have passed, past the 1 s delay, so the wait succeeds and with it the
            // selector.
            Assert.Equal(TaskStatus.Success, tree.UpdateTask());

            probe.Status = TaskStatus.Success;
            EngineHost.RunFrame(0.6f);
            // With the probe now succeeding, the sequence succeeds and the selector stops at its
            // first child.
            Assert.Equal(TaskStatus.Success, tree.UpdateTask());

            // The shipped bot tree is built to 15 tasks; the count pins its shape.
            Assert.Equal(15, ShipBTBuilder.Instance.Build().Tasks.Count);
        }

        [Fact]
        public void Projectile_FliesFromThePool_HitsTheWater_AndRetiresAfterItsLifeTime()
        {
            // The splash effect is searched for under PoolHost.Instance, so the host must exist
            // before the shot.
            _Objects.Add(new GameObject("PoolHost", typeof(PoolHost)));
            _Objects.Add(new GameObject("Water", typeof(WaterPlane)));
            VisualEffect.PrewarmSystem();
            var template = new GameObject("Bullet");
            template.SetActive(false);
            var pool = new GameObject("ProjectilePool", typeof(ProjectilePool)).GetComponent<ProjectilePool>();
            pool.Template = template.AddComponent<BulletProjectile>();

            // Level from 10 up at 35 units a second, falling 5 a second²: the water at about 2 s.
            Projectile bullet = pool.GetProjectile();
            // Fired at the current server time from height 10 facing +z. After 2 s at 35 units a
            // second it is at z = 70 and still in flight.
            bullet.PerformShot(new Vector3(0f, 10f, 0f), Quaternion.identity, new Damage(50f), PhotonNetwork.ServerTimestamp, true);
            RunFor(2f);
            Assert.True(bullet.gameObject.activeSelf);
            Assert.Equal(70f, bullet.transform.position.z, 2);

            EngineHost.RunFrame(0.1f);
            // The next frame takes it below the water, so it goes inactive and a WaterHit effect
            // is placed at the water level under the shot.
            Assert.False(bullet.gameObject.activeSelf);
            ParticleEffect splash = PoolHost.Instance.GetComponentsInChildren<ParticleEffect>(true).Single(a => a.name.StartsWith("WaterHit"));
            Assert.Equal(new Vector3(0f, 0f, 70f), splash.transform.position);

            // A shot received 1 s late starts 35 units out and still retires 1.5 s after it was fired.
            Assert.Same(bullet, pool.GetProjectile());
            bullet.LifeTime = 1.5f;
            // The timestamp is 1000 ms back, so the shot counts as 1 s old: it starts at 35 × 1 =
            // 35 on z.
            bullet.PerformShot(new Vector3(0f, 10f, 0f), Quaternion.identity, new Damage(50f), PhotonNetwork.ServerTimestamp - 1000, true);
            Assert.Equal(35f, bullet.transform.position.z, 2);
            EngineHost.RunFrame(0.3f);
            // 1 s + 0.3 s = 1.3 s, under the 1.5 s lifetime.
            Assert.True(bullet.gameObject.activeSelf);
            EngineHost.RunFrame(0.3f);
            // 1.6 s, past the lifetime, so it is retired.
            Assert.False(bullet.gameObject.activeSelf);
        }

        [Fact]
        public void ShipStats_AddTheParts_AndTheCaptainsBuffsForTheShipsType()
        {
            S.UserProfile profile = SharedLogicFixture.NewProfile();
            // Captain state is stored as MessagePack bytes under the module's name. skill_a is
            // active at level 1, so buffs owned by skill_a_1 can apply.
            profile.ModuleStates["CaptainModule"] = MessagePackSerializer.Serialize(new CaptainModuleState
            {
                CurrentLevel = 2, SkillPoints = 1, UsedSkillPoints = 1, ActiveSkils = new Dictionary<string, int> { { "skill_a", 1 } },
            });
            Definitions defs = SharedLogicFixture.Defs();
            defs.ShipDefs.Find(a => a.Id == "ship_a").ShipType = ShipType.Cruiser;
            defs.BuffDefs.Add(new BuffDef { Id = "health", OwnerId = "skill_a_1", ParameterType = "Health", Value = 0.1f, ShipType = BuffShipType.Cruiser });
            // Another ship type, and a skill level not taken.
            defs.BuffDefs.Add(new BuffDef { Id = "speed", OwnerId = "skill_a_1", ParameterType = "Speed", Value = 0.5f, ShipType = BuffShipType.Battleship });
            defs.BuffDefs.Add(new BuffDef { Id = "speed2", OwnerId = "skill_a_2", ParameterType = "Speed", Value = 0.5f });
            MenuFixture.Definitions(defs);
            ShipData ship = SharedLogicFixture.Register(profile, defs).GetModule<ShipModule>().SelectedShip;

            ShipConfiguration buffed = ShipStatsConstructor.Construct(ship, true);
            // 1200 health × (1 + 0.1) = 1320: the health buff's owner is the level taken and its
            // type matches the Cruiser.
            Assert.Equal(1320, buffed.ShipStats.GetBuffedFieldValue(ShipStatName.Health));
            // 12 carries neither 0.5 speed buff: one is for Battleships, the other for skill level
            // 2.
            Assert.Equal(12, buffed.ShipStats.GetBuffedFieldValue(ShipStatName.Speed));
            Assert.Equal(5, buffed.ShipStats.GetRawFieldValue("AntiAirPower"));
            Assert.Equal(3, buffed.ShipStats.GetRawFieldValue("Accuracy"));
            Assert.Equal(100, buffed.MainWeaponStats.GetBuffedFieldValue(ShipStatName.Damage));
            Assert.Null(buffed.SecondaryWeaponStats);

            // One argument, as the info panels call it: no captain buffs.
            Assert.Equal(1200, ShipStatsConstructor.Construct(ship).ShipStats.GetBuffedFieldValue(ShipStatName.Health));
        }

        [Fact]
        public void BattleResult_AWonBattleEarnsTheWinShareMore()
        {
            Definitions defs = SharedLogicFixture.Defs();
            MenuFixture.Definitions(defs);
            SharedLogicCore core = SharedLogicFixture.Register(SharedLogicFixture.NewProfile(), defs);

            // Builds stats for one kill at tier 0 with no ships, sets the outcome, checks the
            // reward factor and reads the soft currency granted.
            int Reward(bool win)
            {
                var battleStats = new BattleStats(new ShipController[0]);
                battleStats.SetTier(0);
                battleStats.AddAchievement(AchievementType.Kill);
                battleStats.SetWinner(win);
                // Minimum 0.1, the kill 5 of 10 achievement points × 0.3, a win 0.2.
                Assert.Equal(win ? 0.45m : 0.25m, SharedLogicCommand.BattleRewardModule.CalculateBattleReward(battleStats.PlayerBattleResultData));
                return core.GetModule<BattleRewardModule>().LastBattleReward.Single(a => a.ItemId == "currency_soft").Count;
            }

            // Both counts are 1000 times their factor: 0.45 gives 450 and 0.25 gives 250.
            Assert.Equal(450, Reward(true));
            Assert.Equal(250, Reward(false));
        }

        [Fact]
        public void ControlPoint_OneShipCapturesInTwentySeconds_AndAContestHoldsTheProgress()
        {
            var go = new GameObject("A");
            _Objects.Add(go);
            // The point sits at the origin with one team 1 ship 5 units away.
            var point = go.AddComponent<ControlPoint>();
            Ship(1, new Vector3(0f, 0f, 5f));

            RunFor(10f, 0.5f);
            Assert.Equal(1, point.TakeoverTeam);
            // 10 s gives half the progress, so an uncontested capture takes 20 s.
            Assert.Equal(0.5f, point.TakeoverProgress, 3);

            ShipController enemy = Ship(2, new Vector3(5f, 0f, 0f));
            RunFor(5f, 0.5f);
            // An enemy 5 units away contests the point, so 5 more seconds leave the progress at
            // 0.5.
            Assert.Equal(0.5f, point.TakeoverProgress, 3);

            enemy.transform.position = new Vector3(100f, 0f, 0f);
            // Once the enemy is out of reach, 10 s brings 0.5 up to 1 and the half second beyond
            // it runs past that mark.
            RunFor(10.5f, 0.5f);
            Assert.Equal(1, point.OwnerTeam);
            Assert.Equal(0f, point.TakeoverProgress);
            // After the capture the point belongs to team 1 and its takeover state is reset:
            // progress 0, team -1.
            Assert.Equal(-1, point.TakeoverTeam);
        }
    }
}
