using System;
using System.Collections.Generic;
using System.Reflection;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using DraviBex.SharedLogicClient;
using MessagePack;
using Tests.SharedLogic;
using Tools.UI;
using UnityDI;
using UnityEngine;
using Xunit;
using Command = DraviBex.SharedLogicClient.SharedLogicCommand;

namespace Tests.Menu
{
    /// <summary>
    /// The badges MainBadgeController's controllers build: ships to buy, parts and weapons to buy or
    /// upgrade on the selected ship, and captain skill points to spend.
    /// </summary>
    public class BadgeTests : GameTest
    {
        private readonly Definitions _Defs = Defs();

        public BadgeTests()
        {
            MenuFixture.Definitions(_Defs);

            // A captain of level 3 with three skill points to spend, the rest as for a new player.
            var profile = DefaultState.CreateDefaultState(_Defs, Guid.NewGuid());
            profile.ModuleStates["CaptainModule"] = MessagePackSerializer.Serialize(new CaptainModuleState
            {
                CurrentLevel = 3, SkillPoints = 3, ActiveSkils = new Dictionary<string, int>(),
            });
            SetBackend("SharedLogic", SharedLogicFixture.Register(profile, _Defs));

            new GameObject("Badges", typeof(MainBadgeController), typeof(ShipBadgeController),
                typeof(UpgradeBadgeController), typeof(CaptainSkillsBadgeController));
        }

        public override void Dispose()
        {
            typeof(BadgeNotifications).GetProperty("BadgeNotificationProviders", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            base.Dispose();
        }

        [Fact]
        public void BadgesAreBuiltOnceTheBackendIsReady()
        {
            EngineHost.RunFrame(0.02f);
            Assert.Equal(0, BadgeNotifications.GetBadgeCount(""));

            SetBackend("Initialized", true);
            ((Action)typeof(Backend).GetField("OnInitialized", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))();

            // Only ship_b: ship_a is owned, and the others are premium, too dear or above the
            // captain's level.
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Purchase/ship_b"));
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Purchase"));
            // chassis2 opens under the owned chassis; chassis3 waits for chassis2.
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Upgrade/Chassis/ship_a_chassis2"));
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Upgrade/Chassis"));
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Upgrade/MainWeapon/ship_a_gun"));
            // Three points buy all three levels of the root skill; armor costs five, salvo is locked.
            Assert.Equal(3, BadgeNotifications.GetBadgeCount("Captain/Perks/gunnery"));
            Assert.Equal(3, BadgeNotifications.GetBadgeCount("Captain/Perks"));
        }

        [Fact]
        public void BadgesFollowTheCommands()
        {
            SetBackend("Initialized", true);
            EngineHost.RunFrame(0.02f);

            Command.CaptainModule.TakeSkill("gunnery");
            // Two points left: two more gunnery levels, or salvo, which gunnery has opened.
            Assert.Equal(2, BadgeNotifications.GetBadgeCount("Captain/Perks/gunnery"));
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Captain/Perks/salvo"));

            Command.ShipModule.BuyPart("ship_a", "ship_a_chassis2");
            Assert.Equal(0, BadgeNotifications.GetBadgeCount("Ship/Upgrade/Chassis/ship_a_chassis2"));
            Assert.Equal(1, BadgeNotifications.GetBadgeCount("Ship/Upgrade/Chassis/ship_a_chassis3"));

            Command.ShipModule.BuyShip("ship_b");
            Assert.Equal(0, BadgeNotifications.GetBadgeCount("Ship/Purchase"));
        }

        /// <summary>
        /// ship_a is the new player's ship. Its chassis graph runs chassis, chassis2, chassis3; the
        /// skill graph runs gunnery to salvo, beside armor.
        /// </summary>
        private static Definitions Defs()
        {
            var defs = new Definitions();
            defs.NickGenerationDefs.Add(new NickGenerationDef { Adjective = "brave", Noun = "shark" });
            defs.ShipDefs.Add(new ShipDef { Id = "ship_a", IsDefault = true, CaptainLevel = 1 });
            defs.ShipDefs.Add(new ShipDef { Id = "ship_b", CaptainLevel = 1, PriceSoft = 1000 });
            defs.ShipDefs.Add(new ShipDef { Id = "ship_premium", IsPremium = true, CaptainLevel = 1 });
            defs.ShipDefs.Add(new ShipDef { Id = "ship_big", CaptainLevel = 1, PriceSoft = 99999 });
            defs.ShipDefs.Add(new ShipDef { Id = "ship_late", CaptainLevel = 5, PriceSoft = 1000 });
            foreach (var ship in new[] { "ship_a", "ship_b" })
            {
                defs.ShipPartDefs.Add(new ShipPartDef { Id = ship + "_chassis", ShipId = ship, PartType = ShipPartType.Chassis, IsDefault = true });
                defs.ShipPartDefs.Add(new ShipPartDef { Id = ship + "_deck", ShipId = ship, PartType = ShipPartType.Deck, IsDefault = true });
                defs.ShipPartDefs.Add(new ShipPartDef { Id = ship + "_structure", ShipId = ship, PartType = ShipPartType.Structure, IsDefault = true });
                defs.ShipWeaponDefs.Add(new ShipWeaponDef { Id = ship + "_gun", ShipId = ship, WeaponType = WeaponType.Main, IsDefault = true, UpgradeSoft = 100 });
            }
            defs.ShipPartDefs.Add(new ShipPartDef { Id = "ship_a_chassis2", ShipId = "ship_a", PartType = ShipPartType.Chassis, PriceSoft = 100, BlueprintId = "bp" });
            defs.ShipPartDefs.Add(new ShipPartDef { Id = "ship_a_chassis3", ShipId = "ship_a", PartType = ShipPartType.Chassis, PriceSoft = 200, BlueprintId = "bp" });
            Link(defs, GraphType.ShipUpgrade, "ship_a_chassis", "ship_a_chassis", "ship_a_chassis2");
            Link(defs, GraphType.ShipUpgrade, "ship_a_chassis", "ship_a_chassis2", "ship_a_chassis3");

            defs.CaptainSkillDefs.Add(new CaptainSkillDef { Id = "gunnery", DepthMax = 3, Cost = 1 });
            defs.CaptainSkillDefs.Add(new CaptainSkillDef { Id = "salvo", DepthMax = 1, Cost = 2 });
            defs.CaptainSkillDefs.Add(new CaptainSkillDef { Id = "armor", DepthMax = 1, Cost = 5 });
            Link(defs, GraphType.CaptainSkills, "CaptainSkills", "gunnery", "salvo");
            Link(defs, GraphType.CaptainSkills, "CaptainSkills", "", "armor");
            return defs;
        }

        private static void Link(Definitions defs, GraphType type, string graphName, string parentId, string childId)
        {
            defs.GraphLinkDefs.Add(new GraphLinkDef { GraphType = type, GraphName = graphName, ParentId = parentId, ChildrenId = childId });
        }
    }
}
