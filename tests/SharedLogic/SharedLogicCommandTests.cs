using System;
using System.Collections.Generic;
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using MessagePack;
using Xunit;
using Command = DraviBex.SharedLogicClient.SharedLogicCommand;

namespace Tests.SharedLogic
{
    /// <summary>
    /// Each menu job that ends in a shared-logic command, sent through SharedLogicCommand and the
    /// CommandProcessor as the client sends it, over a new player's profile.
    /// </summary>
    public class SharedLogicCommandTests : GameTest
    {
        private readonly S.UserProfile _Profile = SharedLogicFixture.NewProfile();
        private readonly SharedLogicCore _Core;

        public SharedLogicCommandTests()
        {
            _Core = SharedLogicFixture.Register(_Profile);
        }

        private ShipModule Ships => _Core.GetModule<ShipModule>();
        private CurrencyModule Currency => _Core.GetModule<CurrencyModule>();
        private InventoryModule Inventory => _Core.GetModule<InventoryModule>();

        [Fact]
        public void SelectShip()
        {
            var selected = 0;
            Ships.OnSelectedShipChanged.Subscribe(() => selected++);
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.SelectShip("ship_b");

            Assert.Equal("ship_b", Ships.SelectedShipID);
            Assert.Equal(1, selected);
        }

        [Fact]
        public void BuyShip_NeedsAFreeSlot()
        {
            var hangarChanges = 0;
            Ships.OnHangarChanged.Subscribe(() => hangarChanges++);
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.BuyShip("ship_c");
            Assert.Equal(new[] { "ship_a", "ship_b" }, Ships.OwnedShips.ConvertAll(a => a.ShipModelID));
            Assert.Equal(4000, Currency.Soft);

            Command.ShipModule.BuyNextSlot();
            Command.ShipModule.BuyShip("ship_c");
            Assert.Equal(3, Ships.OwnedShips.Count);
            Assert.Equal(3000, Currency.Soft);
            Assert.Equal(3, hangarChanges);
        }

        [Fact]
        public void BuyNextSlot()
        {
            Command.ShipModule.BuyNextSlot();

            Assert.Equal(3, Ships.OwnedSlotCount);
            Assert.Equal(140, Currency.Hard);
            Assert.Equal(25, Ships.NextSlotPrice);
        }

        [Fact]
        public void SellShip()
        {
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.SelectShip("ship_b");
            Command.ShipModule.SellShip("ship_b");

            Assert.Single(Ships.OwnedShips);
            Assert.Equal("ship_a", Ships.SelectedShipID);
            Assert.Equal(4500, Currency.Soft);
        }

        [Fact]
        public void BuyAndEquipPart()
        {
            var modified = new List<string>();
            Ships.OnShipModified.Subscribe(modified.Add);
            Command.ShipModule.BuyBlueprint("bp_deck", 1);
            Command.ShipModule.BuyPart("ship_a", "ship_a_deck2");
            Command.ShipModule.EquipPart("ship_a", "ship_a_deck2");

            Assert.Equal("ship_a_deck2", Ships.SelectedShip.ShipDeckID);
            Assert.Equal(0, Inventory.GetItemCount("bp_deck"));
            Assert.Equal(4900, Currency.Soft);
            Assert.Equal(new[] { "ship_a" }, modified);
        }

        [Fact]
        public void BuyEquipAndUpgradeWeapon()
        {
            Command.ShipModule.BuyWeapon("ship_a", "ship_a_gun2");
            Command.ShipModule.EquipWeapon("ship_a", "ship_a_gun2");
            Command.ShipModule.BuyBlueprint("bp_gun", 1);
            Command.ShipModule.UpgradeWeapon("ship_a", "ship_a_gun2");

            var ship = Ships.SelectedShip;
            var weapon = ship.Weapons[ship.EquippedWeapons[WeaponType.Main]];
            Assert.Equal("ship_a_gun2", weapon.WeaponModelID);
            Assert.Equal(1, weapon.WeaponUpgradeIndex);
            Assert.Equal(4750, Currency.Soft);
            Assert.Equal(0, Inventory.GetItemCount("bp_gun"));
        }

        [Fact]
        public void BuyBlueprint()
        {
            var changes = 0;
            Inventory.OnInventoryChanged.Subscribe(() => changes++);
            Command.ShipModule.BuyBlueprint("bp_gun", 2);

            Assert.Equal(2, Inventory.GetItemCount("bp_gun"));
            Assert.Equal(144, Currency.Hard);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void TakeAndResetCaptainSkills()
        {
            // A captain who has reached level 2 and has one skill point.
            _Profile.ModuleStates["CaptainModule"] = MessagePackSerializer.Serialize(new CaptainModuleState
            {
                CurrentLevel = 2, SkillPoints = 1, ActiveSkils = new Dictionary<string, int>(),
            });
            var captain = SharedLogicFixture.Register(_Profile).GetModule<CaptainModule>();

            Command.CaptainModule.TakeSkill("skill_a");
            Assert.Equal(1, captain.ActiveSkils["skill_a"]);
            Assert.Equal(0, captain.UnusedSkillPoints);

            Command.CaptainModule.ResetSkills();
            Assert.Empty(captain.ActiveSkils);
            Assert.Equal(1, captain.UnusedSkillPoints);
        }

        [Fact]
        public void SetUsername_FirstChangeIsFree()
        {
            var account = _Core.GetModule<AccountInfoModule>();
            Assert.Equal("BraveShark", account.Username);

            Command.AccountInfoModule.SetUsername("Nemo", true);
            Assert.Equal("Nemo", account.Username);
            Assert.Equal(150, Currency.Hard);

            Command.AccountInfoModule.SetUsername("Ahab", true);
            Assert.Equal("Ahab", account.Username);
            Assert.Equal(50, Currency.Hard);
        }

        [Fact]
        public void BuySoftPack()
        {
            Command.ShopModule.PurchaseProduct("soft_pack");

            Assert.Equal(6000, Currency.Soft);
            Assert.Equal(140, Currency.Hard);
        }

        [Fact]
        public void PurchaseAndOpenChest()
        {
            Assert.True(Command.ChestModule.PurchaseChest("chest_small"));
            var loot = Command.ChestModule.OpenChest("chest_small");

            Assert.Equal(2, loot.Count);
            Assert.All(loot, a => Assert.Equal("bp_gun", a.ItemId));
            Assert.Equal(2, Inventory.GetItemCount("bp_gun"));
            Assert.Equal(4900, Currency.Soft);
            Assert.Null(Command.ChestModule.OpenChest("chest_small"));
        }

        [Fact]
        public void DailyBonusStep()
        {
            var dailyBonus = _Core.GetModule<DailyBonusModule>();
            var stepChanges = 0;
            dailyBonus.OnStepChanged.Subscribe(() => stepChanges++);

            // The first call starts a bonus whose first step can be claimed at once.
            Command.DailyBonusModule.CompleteStep();
            Assert.Equal("bonus_a", dailyBonus.CurrentDailyBonus);
            Assert.Equal(1, dailyBonus.CurrentStep);

            Command.DailyBonusModule.CompleteStep();
            Assert.Equal(160, Currency.Hard);
            Assert.Equal(2, dailyBonus.CurrentStep);
            Assert.True(dailyBonus.StepTimeOfEnd > DateTime.UtcNow.AddHours(23).Ticks);

            // The next step has not ended yet.
            Command.DailyBonusModule.CompleteStep();
            Assert.Equal(2, dailyBonus.CurrentStep);
            Assert.Equal(5000, Currency.Soft);
            Assert.Equal(2, stepChanges);
        }

        [Fact]
        public void CalculateAndTransferBattleReward()
        {
            var result = new BattleResultData { Tier = 0, HasWin = true, EnemyDamageClamp01 = 0.5m, Kills = 1 };
            var quality = Command.BattleRewardModule.CalculateBattleReward(result);
            // 0.1 minimum + 0.2 win + 0.5 * 0.4 damage + 5 / 10 * 0.3 achievements
            Assert.Equal(0.65m, quality);

            Command.BattleRewardModule.TransferBattleReward();
            // 650 soft, 195 experience, and two loot draws of 10 soft.
            Assert.Equal(5670, Currency.Soft);
            Assert.Equal(195, _Core.GetModule<CaptainModule>().Experience);
            Assert.Empty(_Core.GetModule<BattleRewardModule>().LastBattleReward);
        }

        [Fact]
        public void NotEnoughCurrency_ChangesNothing()
        {
            Command.ShipModule.BuyShip("ship_big");
            Assert.False(Command.ChestModule.PurchaseChest("chest_gold"));

            Assert.Single(Ships.OwnedShips);
            Assert.Equal(5000, Currency.Soft);
            Assert.Equal(150, Currency.Hard);
        }

        [Fact]
        public void UnknownIds_AreRefused()
        {
            Assert.False(Command.ChestModule.PurchaseChest("nope"));
            Assert.Null(Command.ChestModule.OpenChest("nope"));
            Command.ShipModule.BuyBlueprint("nope", 1);
            Assert.Equal(150, Currency.Hard);

            var unknownCommand = MessagePackSerializer.Serialize(new S.CommandContainer { CommandId = 1, CommandData = new byte[0] });
            var processor = UnityDI.ContainerHolder.Container.Resolve<CommandProcessor>();
            Assert.Throws<KeyNotFoundException>(() => processor.ExecuteCommand<object>(unknownCommand, null));
        }

        [Fact]
        public void State_SurvivesProfileRoundTrip()
        {
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.BuyBlueprint("bp_gun", 2);
            Command.AccountInfoModule.SetUsername("Nemo", true);

            var profile = MessagePackSerializer.Deserialize<S.UserProfile>(MessagePackSerializer.Serialize(_Profile));
            var core = new SharedLogicCore(profile, SharedLogicFixture.Defs());

            Assert.Equal(2, core.GetModule<ShipModule>().OwnedShips.Count);
            Assert.Equal(4000, core.GetModule<CurrencyModule>().Soft);
            Assert.Equal(144, core.GetModule<CurrencyModule>().Hard);
            Assert.Equal(2, core.GetModule<InventoryModule>().GetItemCount("bp_gun"));
            Assert.Equal("Nemo", core.GetModule<AccountInfoModule>().Username);
        }

        [Fact]
        public void CommandSentByAHandler_RunsAfterTheCommandThatRaisedIt()
        {
            // As HangarShipList selects a newly bought ship.
            Ships.OnHangarChanged.Subscribe(() => Command.ShipModule.SelectShip("ship_b"));
            Command.ShipModule.BuyShip("ship_b");

            Assert.Equal("ship_b", Ships.SelectedShipID);
        }
    }
}
