using System;
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
    /// <summary>
    /// The battle jobs in a match of the test level, twelve ship_a spawned from the match data.
    /// </summary>
    public class BattleJobTests : BattleTest
    {
        /// <summary>
        /// Ships in the order of the match data: the player, team 1's bots, then team 2 (ship 6 is
        /// straight ahead of the player, 120 away).
        /// </summary>
        private static ShipController Ship(int index) => ShipController.AllShips[index];

        private static void Click<T>() where T : Component => Find<T>().GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

        private static List<T> Pooled<T>() where T : Component => PoolHost.Instance.GetComponentsInChildren<T>(true).ToList();

        [Fact]
        public void Steer_ThrottleAndRudderButtonsDriveTheEngine_WithinTheMapsBorder()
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

            // A ship past the map's border is put back on it.
            Local.transform.position = new Vector3(400f, 0f, 10f);
            RunFor(0.1f);
            Assert.Equal(new Vector3(300f, 0f, 10f), Local.transform.position);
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

            // An enemy moved within the rockets' range of 60: with rockets selected, the player's
            // launcher shows where they would meet it.
            Ship(6).transform.position = Local.transform.position + Vector3.forward * 40f;
            var hitView = new GameObject("RocketHitView").AddComponent<RocketHitView>();
            hitView.HitSegment = new GameObject("HitSegment", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<RocketSegmentView>();
            hitView.TorpedoLine = new GameObject("TorpedoLine").AddComponent<LineRenderer>();
            hitView.ShipLine = new GameObject("ShipLine").AddComponent<LineRenderer>();
            hitView.transform.SetParent(Local.RocketController.transform);
            Local.SetWeaponType(WeaponType.Rocket);
            RunFor(0.5f);
            Assert.True(Local.RocketController.CanHit(PlayerController.LocalPlayer.FocusController.MaxValueShip));
            Assert.True(hitView.ShipLine.enabled && hitView.TorpedoLine.enabled && hitView.HitSegment.gameObject.activeSelf);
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
        public void Abilities_TheWidgetsButtonAndEveryKindApply_ThenRecharge()
        {
            StartDebugMatch();
            RunFor(0.2f);
            Ability Spawn(string name)
            {
                Local.AbilityController.SpawnAbility(PhotonNetwork.AllocateViewID(), name);
                RunFor(0.1f);
                return Local.AbilityController.Abilities.Last();
            }

            // The widget made a button for the ship's own ability, the accelerator.
            AbilityButton button = Find<AbilityWidget>().GetComponentInChildren<AbilityButton>();
            float power = Local.MovementController.EnginePower;
            button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            RunFor(1f);
            Assert.Equal(AbilityState.Applied, button.Ability.State);
            Assert.Equal(power * 1.5f, Local.MovementController.EnginePower, 3);
            RunFor(3f);
            Assert.Equal(AbilityState.Recharging, button.Ability.State);
            Assert.Equal(power, Local.MovementController.EnginePower);

            // Heal: 300 over its active time, with its drones about.
            Local.ApplyDamage(new Damage(500f, Ship(6)));
            Ability heal = Spawn("Heal_1");
            Assert.True(heal.Apply());
            RunFor(1f);
            Assert.Equal(2, Pooled<HealDroneEffect>().Count(a => a.gameObject.activeSelf));
            RunFor(2.5f);
            Assert.Equal(1000f, Local.Health);

            // Energy shield: up while applied, dropped by firing.
            var shield = (EnergyShieldAbility)Spawn("EnergyShield_1");
            RunUntil(() => Local.TurretController.LockedAtTarget);
            Assert.True(shield.Apply());
            RunFor(0.2f);
            Assert.True(shield.Shield.gameObject.activeSelf);
            Assert.True(Local.Fire());
            RunFor(0.2f);
            Assert.Equal(AbilityState.Recharging, shield.State);
            Assert.False(shield.Shield.gameObject.activeSelf);

            // Invisibility: hidden while applied.
            Ability stealth = Spawn("Invisibility_1");
            Assert.True(stealth.Apply());
            RunFor(0.2f);
            Assert.False(Local.IsVisible);
            RunFor(3f);
            Assert.True(Local.IsVisible);

            // The anti-torpedo wave and the drones each sink a salvo fired at the player from 30 away.
            float health = Local.Health;
            foreach (string name in new[] { "AntiTorpedo_1", "AntiTorpedoDrones_1" })
            {
                Ability defence = Spawn(name);
                ShipController bot = Ship(1);
                bot.SetWeaponType(WeaponType.Torpedo);
                bot.SetAimDirection(Vector3.left);
                bot.SetAimDistance(30f);
                RunUntil(() => bot.TorpedoController.SelectedTorpedoWeapon != null && bot.TorpedoController.SelectedTorpedoWeapon.LockedAtTarget
                               && bot.TorpedoController.Reloaded);
                bot.Fire();
                Assert.True(defence.Apply());
                RunUntil(() => TorpedoController.ActiveTorpedoes.Count == 0, 3f);
                Assert.Equal(health, Local.Health);
            }
        }

        [Fact]
        public void Death_ThePlayersShipSinks_AndThePanelTurnsToSpectating()
        {
            StartDebugMatch();

            Local.ApplyDamage(new Damage(5000f, Ship(6)) { EffectType = EffectType.Big, Position = Local.transform.position });
            Assert.True(Local.Dead);
            Assert.Equal(11, ShipController.ActiveShips.Count);
            RunFor(0.5f);
            // The hull floods, the controls fade and the view greys.
            Assert.True(Local.GetComponentsInChildren<BuoyancySensor>().Min(a => a.Integrity) < 1f);
            Assert.True(GamePanel.Instance.ControlSubpanel.alpha < 1f);
            Assert.True(CameraArm.Instance.PostProcessController.ColorCorrection.Desaturation > 0f);

            RunFor(4.5f);
            Assert.True(GamePanel.Instance.SelectShipsWidget.activeSelf);
            Assert.Equal(1f, GamePanel.Instance.ControlSubpanel.alpha);
            Find<NextShipButton>().OnPointerUp(null);
            RunFor(0.1f);
            Assert.Same(Ship(1), CameraArm.Instance.FollowShip);
            Assert.Equal(Ship(1).NickName, AlliedInfoWidget.Instance.NickNameText.text);
        }

        [Fact]
        public void Bots_TheSchedulerRunsEachBotsTree_WhichUsesItsAbilityAndPicksWhereToSail()
        {
            StartDebugMatch();
            RunFor(4f);

            // The tree's ability branch applies the accelerator (its SpeedUp) at its next check.
            Assert.All(ShipController.AllShips.Skip(1), a => Assert.NotEqual(AbilityState.Ready, a.AbilityController.Abilities.Single().State));
            Assert.Equal(AbilityState.Ready, Local.AbilityController.Abilities.Single().State);

            // With nothing to attack or capture, a bot picks a point on the water of the map to sail to.
            AIController bot = Ship(1).GetComponent<AIController>();
            bot.BehaviourTree.Tasks.OfType<SetRandomDestinationTask>().Single().UpdateTask();
            Vector3 destination = bot.ShipBlackboard.MoveDestination.Value;
            Assert.Equal(0f, destination.y);
            Assert.NotEqual(0f, destination.z);
            Assert.True(destination.magnitude <= 300f);
        }

        [Fact]
        public void ControlPoint_ThePlayerCapturesIt_AndTheServerScoresItsTeam()
        {
            StartDebugMatch();
            ControlPoint point = ControlPoint.ControlPoints[0];
            Local.transform.position = point.transform.position;

            RunFor(21f, 0.5f);
            Assert.Equal(1, point.OwnerTeam);
            Assert.Equal(1, PlayerController.LocalPlayer.BattleStats.PlayerBattleResultData.CapturePoints);

            // The server adds the owners a point a second, and the HUD shows the allied score.
            RunFor(3f, 0.5f);
            Assert.InRange(GameManager.Instance.TeamScores[1], 2, 4);
            Assert.Equal(0, GameManager.Instance.TeamScores[2]);
            EngineHost.RunFrame(0.01f);
            Assert.Equal(GameManager.Instance.TeamScores[1].ToString(), Find<TeamBattleStatus>().ScoreView.text);
        }

        [Fact]
        public void EndOfBattle_SinkingTheWholeEnemyTeamWins_AndTheResultPanelShowsTheReward()
        {
            StartDebugMatch();

            foreach (ShipController enemy in ShipController.AllShips.Where(a => a.TeamIndex == 2).ToList())
                enemy.ApplyDamage(new Damage(5000f, Local));
            RunUntil(() => !GameManager.Instance.GameInProgress);
            RunFor(0.5f);

            VictoryDefeatPanel panel = VictoryDefeatPanel.Instance;
            Assert.Same(panel.GetComponent<CanvasGroup>(), UIManager.Instance.CurrentPanel);
            Assert.True(panel.VictoryWidget.gameObject.activeSelf);
            Assert.False(panel.DefeatWidget.gameObject.activeSelf);
            Assert.Equal("Game/BattleResulPanel/EnemyTeamDefeated", panel.ResultReasonText.text);
            Assert.Equal("6", panel.KillsText.text);
            Assert.Equal("7 200", panel.DamageText.text);
            BattleRewardModule reward = Core.GetModule<BattleRewardModule>();
            Assert.Equal(reward.LastBattleReward.Count, panel.BaseRewardGroup.transform.childCount);
            Assert.Equal(reward.LastBattleLoot.Count, panel.BattleLootWidget.LootHost.childCount);
        }

        [Fact]
        public void HostChange_ABotHandedToAnotherPlayerTurnsRemote_AndComesBackWhenThePlayerRejoins()
        {
            StartDebugMatch();
            ShipController bot = Ship(7);

            // The server hands the bot to player 2, as it does when another player becomes its host.
            var message = new GameServerProtocol.ServerMessage { SetOwnersOfShips = new GameServerProtocol.SetOwnersOfShips { OwnersOfShips = new Dictionary<int, int> { { bot.PhotonView.viewID, 2 } } } };
            NetworkEventsProcessor.OnEventCall(10, ServerProtocol.Serializer.Serialize(message), 0);
            RunFor(0.1f);
            Assert.False(bot.PhotonView.isMine);
            Assert.Null(bot.GetComponent<AIController>());

            // The connection drops; back in the room, the player hosts every ship again.
            PhotonNetwork.Disconnect();
            RunUntil(() => bot.PhotonView.isMine);
            RunFor(0.1f);
            Assert.True(PhotonNetwork.inRoom);
            Assert.NotNull(bot.GetComponent<AIController>());
            Assert.NotNull(Local.GetComponent<PlayerController>());
        }

        [Fact]
        public void Hud_TheTurretMarker_TheMiniMapPoint_TheEnemyShipsStatus_AndTheCrosshair()
        {
            StartDebugMatch();
            RunFor(0.5f);

            var turret = Find<UI.Markers.TurretStatusMarkerWidget>();
            Assert.Equal(Color.green, turret.StatusImage.color);
            // The map is as wide as the play area, so the point 60 ahead of the centre is 60 up.
            Assert.Equal(new Vector3(0f, 60f, 0f), Find<UI.MiniMap.ControlPointMiniMapWidget>().transform.localPosition);
            Assert.Equal(6, Find<TeamShipsStatus>().LayoutGroup.transform.childCount);

            // On the minimap a sunk ship's marker draws under the control point's, the others' over
            // it, and the followed ship's over all.
            Ship(1).ApplyDamage(new Damage(5000f, Ship(6)) { Position = Ship(1).transform.position });
            RunFor(0.1f);
            List<UI.MiniMap.ShipMiniMapWidget> shipMarkers = UnityEngine.Object.FindObjectsOfType<UI.MiniMap.ShipMiniMapWidget>().OrderBy(a => a.transform.GetSiblingIndex()).ToList();
            Assert.Equal(12, shipMarkers.Count);
            int controlPointMarker = Find<UI.MiniMap.ControlPointMiniMapWidget>().transform.GetSiblingIndex();
            Assert.True(shipMarkers[0].transform.GetSiblingIndex() < controlPointMarker && controlPointMarker < shipMarkers[1].transform.GetSiblingIndex());
            Assert.True(shipMarkers.Last().SectorView.gameObject.activeSelf);

            // The crosshair is white while the gun is on target and ready, red while it reloads.
            var crosshair = Find<CrosshairWidget>();
            RunUntil(() => Local.TurretController.LockedAtTarget);
            RunFor(0.5f);
            Assert.Equal(1f, crosshair.Crosshair.color.g, 2);
            Assert.True(Local.Fire());
            RunFor(0.5f);
            Assert.Equal(0f, crosshair.Crosshair.color.g, 2);
        }

        [Fact]
        public void Analytics_TheBattlesEventsReachTheAnalyticsLog()
        {
            var log = new System.IO.StringWriter();
            Console.SetOut(log);
            StartDebugMatch();

            Ship(6).ApplyDamage(new Damage(5000f, Local));
            // The V key ends the battle as a draw; then the reward is claimed.
            GameManager.Instance.FinishGame(-1, EndGameReason.Draw);
            PurchaseManager.TransferBattleReward();

            Assert.Contains("GameAnalytics progression event: Start:Undefined", log.ToString());
            Assert.Contains("GameAnalytics design event: Battle:FirstBlood", log.ToString());
            Assert.Contains("GameAnalytics progression event: Fail:Undefined:Draw score 1200", log.ToString());
            Assert.Contains("GameAnalytics resource event: Source:Soft:BattleReward:battle_reward", log.ToString());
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

    /// <summary>
    /// The game's default ship, the destroyer of its own definitions (001_Menu/Resources), spawned
    /// in the test level with the stand-ins of its engine assets.
    /// </summary>
    public class DefaultShipTests : BattleTest
    {
        public DefaultShipTests() : base(GameDefinitions)
        {
        }

        /// <summary>
        /// Registered as the program does.
        /// </summary>
        private static Definitions GameDefinitions()
        {
            DIHelper.InitApplicationDI();
            DIHelper.InitLocalizationDI();
            return ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs;
        }

        [Fact]
        public void SpawnShips_FromTheMatchData_WithStatsWeaponsAbilityAndControllers()
        {
            StartDebugMatch();

            Assert.Equal(12, ShipController.AllShips.Count);
            Assert.Equal(1, Local.TeamIndex);
            Assert.Equal(new Vector3(-75f, 0f, 0f), Local.transform.position);
            Assert.Equal("ship_destroyer", Local.ModelId);
            // Its base 800 and its default chassis' 100.
            Assert.Equal(900f, Local.MaxHealth);
            Assert.Equal(new[] { WeaponType.Cannon, WeaponType.Torpedo }.OrderBy(a => a), Local.AvailableWeapons.OrderBy(a => a));
            // The controllers' ranges are the weapons' stats: the gun's Range, and the torpedo's
            // lifetime times its speed.
            Assert.Equal(140f, Local.TurretController.Weapons.Single().Range);
            Assert.Equal(140f, Local.TurretController.MaxFireRange);
            Assert.Equal(200f, Local.TorpedoController.MaxFireRange);
            Assert.IsType<AccelerateAbility>(Local.AbilityController.Abilities.Single());
            Assert.Equal(11, ShipController.AllShips.Count(a => a.GetComponent<AIController>() != null));
            Assert.All(ShipController.AllShips, a => Assert.True(a.PhotonView.isMine));

            // The ship's prefab is built again for a loadout without the torpedo tubes.
            ShipData data = MessagePack.MessagePackSerializer.Deserialize<ShipData>(MessagePack.MessagePackSerializer.Serialize(Core.GetModule<ShipModule>().SelectedShip));
            data.EquippedWeapons.Remove(WeaponType.Torpedo);
            ShipView view = ShipConstructor.Construct(data).transform.GetChild(0).GetComponent<ShipView>();
            Assert.NotNull(view.Turret);
            Assert.Null(view.TorpedoLauncher);
        }
    }
}
