/*
 * Drives each menu action that ends in a shared-logic command through the real widgets and
 * windows, and checks the modules' state afterwards. The constructor registers a SharedLogicCore
 * over a fresh profile, and the command and menu layers resolve it from the DI container. Each
 * command then runs through the CommandProcessor into the modules. A test starts from a new
 * player: ship_a owned, two slots, 5000 soft and 150 hard. Some tests drive Unity frames with
 * EngineHost so that window fades and rewards can settle before the assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using DraviBex.ServerClientUtils;
using MessagePack;
using Tests.Menu;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Command = DraviBex.SharedLogicClient.SharedLogicCommand;

namespace Tests.SharedLogic
{
    /// <summary>
    /// Each menu job that ends in a shared-logic command, entered where the menu enters it (a
    /// widget, a window's button, PurchaseManager or SharedLogicCommand) and sent through the
    /// CommandProcessor as the client sends it, over a new player's profile.
    /// </summary>
    public class SharedLogicCommandTests : GameTest
    {
        /// <summary>
        /// A fresh profile for each test instance, so purchases in one test never leak into
        /// another.
        /// </summary>
        private readonly S.UserProfile _Profile = SharedLogicFixture.NewProfile();
        private readonly Definitions _Defs = SharedLogicFixture.Defs();
        /// <summary>
        /// Replaced each time Register runs, so the module properties below always read the latest
        /// core.
        /// </summary>
        private SharedLogicCore _Core;

        public SharedLogicCommandTests()
        {
            // Registration must come before the menu definitions, since the container must already
            // hold the ISharedLogic that the commands go through.
            Register();
            MenuFixture.Definitions(_Defs);
        }

        /// <summary>
        /// The shared logic over the profile, as Backend sets it up once the profile has loaded.
        /// </summary>
        private void Register()
        {
            // Calling this again replaces the container's ISharedLogic with a core rebuilt from
            // the current profile, which is how a test picks up a profile it has edited.
            _Core = SharedLogicFixture.Register(_Profile, _Defs);
            SetBackend(_Core);
        }

        /// <summary>
        /// Long enough for a window's fade and the chest rewards' pop-in.
        /// </summary>
        private static void RunFrames()
        {
            // Ten frames of 0.1 s give one second of simulated time.
            for (var i = 0; i < 10; i++)
                EngineHost.RunFrame(0.1f);
        }

        /// <summary>
        /// Read through _Core on each access, so these see the core registered last.
        /// </summary>
        private ShipModule Ships => _Core.GetModule<ShipModule>();
        private CurrencyModule Currency => _Core.GetModule<CurrencyModule>();
        private InventoryModule Inventory => _Core.GetModule<InventoryModule>();

        [Fact]
        public void BuyShipWindow_NeedsAFreeSlot_OrBuysTheNextOne()
        {
            // Counts hangar events across the whole test; the final assertion expects three.
            var hangarChanges = 0;
            Ships.OnHangarChanged.Subscribe(() => hangarChanges++);
            MenuFixture.Windows();
            MenuFixture.Panels("ShipsPanel", "PortPanel");
            // The store, which the window asks for premium ships' prices, as DIHelper registers it.
            ContainerHolder.Container.RegisterSingleton<IAP.IAPManager>();

            // The slot is offered when the hard currency covers it; without it the ship takes the
            // free slot.
            WindowsIntializers.ShowBuyShipWindow(_Defs.ShipDefDict["ship_b"]);
            // The toggle starts on because the 150 hard covers the first slot's price of 10.
            var window = MenuFixture.Shown<BuyShipWindow>();
            Assert.True(window.BuySlotToggle.isOn);
            window.BuySlotToggle.isOn = false;
            window.ApplyButton.onClick.Invoke();
            // Two ships now fill the player's two starting slots, so ship_a and ship_b leave no
            // free slot.
            Assert.Equal(new[] { "ship_a", "ship_b" }, Ships.OwnedShips.ConvertAll(a => a.ShipModelID));
            // 5000 - 1000 for ship_b, with no hard spent because the slot toggle was off.
            Assert.Equal(4000, Currency.Soft);
            Assert.False(window.IsVisible);
            RunFrames();

            // The hidden window is shown again for the next ship; with no free slot left it gives
            // way to a notice, twice, until the slot is bought with the ship.
            WindowsIntializers.ShowBuyShipWindow(_Defs.ShipDefDict["ship_c"]);
            // The window is reused rather than rebuilt, so its widgets must refresh for the new
            // ship.
            Assert.Same(window, MenuFixture.Shown<BuyShipWindow>());
            Assert.Equal("ship_c", window.ShipWidget.ShipName.text);
            // The price of the first extra slot.
            Assert.Equal("10", window.SlotPriceContainer.GetComponentInChildren<Text>().text);
            NotificationWindow notice = null;
            for (var i = 0; i < 2; i++)
            {
                window.BuySlotToggle.isOn = false;
                window.ApplyButton.onClick.Invoke();
                Assert.False(window.IsVisible);
                // The notice is captured on the first pass; the second pass checks the same
                // instance is shown again instead of a new one.
                notice = notice ?? MenuFixture.Shown<NotificationWindow>();
                Assert.Same(notice, MenuFixture.Shown<NotificationWindow>());
                Assert.Equal("Windows/BuyShip/NoFreeSlots", notice.MainText.text);
                Assert.Equal("OverTexts/Confirm", notice.ConfirmButton.GetComponentInChildren<Text>().text);
                notice.ConfirmButton.onClick.Invoke();
                RunFrames();
                // Confirming the notice brings the buy window back with the slot forced on, even
                // though the toggle was switched off.
                Assert.True(window.IsVisible);
                Assert.True(window.ShouldBuySlot);
            }
            window.ApplyButton.onClick.Invoke();

            // Ship_c fits in the newly bought third slot.
            Assert.Equal(3, Ships.OwnedShips.Count);
            // 4000 - 1000 for ship_c.
            Assert.Equal(3000, Currency.Soft);
            // 150 - 10 for the slot, so the slot and the ship are paid in one apply.
            Assert.Equal(140, Currency.Hard);
            Assert.Equal(3, hangarChanges);
        }

        [Fact]
        public void SlotNodeBuysTheNextSlot()
        {
            var slotNode = MenuFixture.Build<SlotNodeWidget>();
            slotNode.gameObject.SetActive(true);
            EngineHost.RunFrame(0.02f);
            // The price only appears after a frame runs on the activated widget.
            Assert.Equal("10", slotNode.SlotPrice.text);

            slotNode.BuySlotButton.onClick.Invoke();

            // Two starting slots plus the one just bought.
            Assert.Equal(3, Ships.OwnedSlotCount);
            Assert.Equal(140, Currency.Hard);
            // After a purchase the next slot costs more: 10 for the third slot, then 25 for the
            // fourth.
            Assert.Equal(25, Ships.NextSlotPrice);
        }

        [Fact]
        public void SellShipAfterTheDialogIsConfirmed()
        {
            MenuFixture.Windows();
            // Buying and selecting ship_b first means the sale must also move the selection off
            // the sold ship.
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.SelectShip("ship_b");

            WindowsIntializers.ShowSellShipWindow(Ships.GetHangarShip("ship_b"));
            var dialog = MenuFixture.Shown<PopUpDialogWindow>();
            Assert.Equal("Windows/SellShip/SellShipMessage", dialog.MainText.text);
            dialog.ButtonFirst.onClick.Invoke();

            Assert.False(dialog.IsVisible);
            // Only ship_a remains after the sale.
            Assert.Single(Ships.OwnedShips);
            Assert.Equal("ship_a", Ships.SelectedShipID);
            // 5000 - 1000 for ship_b + 500 from its sale.
            Assert.Equal(4500, Currency.Soft);
        }

        [Fact]
        public void BuyBlueprint()
        {
            var changes = 0;
            Inventory.OnInventoryChanged.Subscribe(() => changes++);
            // Buys two of the blueprint in one purchase.
            PurchaseManager.PurchaseBlueprint("bp_gun", 2);

            Assert.Equal(2, Inventory.GetItemCount("bp_gun"));
            // Two at a HardCost of 3 each: 150 - 6 = 144.
            Assert.Equal(144, Currency.Hard);
            // Both blueprints arrive in a single inventory change, not one per item.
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
            // Rebuilds the core so it reads the captain state just written into the profile.
            Register();
            var captain = _Core.GetModule<CaptainModule>();
            MenuFixture.Windows();
            // Built bare, without the menu prefab, so the button's own component handles the
            // click.
            var resetButton = new GameObject("ResetSkills", typeof(Button), typeof(ResetSkillsButton));

            // As BuySkillButton sends it.
            Command.CaptainModule.TakeSkill("skill_a");
            Assert.Equal(1, captain.ActiveSkils["skill_a"]);
            Assert.Equal(0, captain.UnusedSkillPoints);

            resetButton.GetComponent<Button>().onClick.Invoke();
            MenuFixture.Shown<ResetCaptainSkillsWindow>().ApplyButton.onClick.Invoke();
            Assert.Empty(captain.ActiveSkils);
            Assert.Equal(1, captain.UnusedSkillPoints);
            // The reset took 100 of the 150 hard and returned the one skill point.
            Assert.Equal(50, _Core.GetModule<CurrencyModule>().Hard);
        }

        [Fact]
        public void ChangeNickname_FirstChangeIsFree()
        {
            var account = _Core.GetModule<AccountInfoModule>();
            // The default name built from the single nick definition, brave plus shark.
            Assert.Equal("BraveShark", account.Username);
            MenuFixture.Windows();
            // The button opens the rename window on each click, prefilled with the current name.
            var renameButton = new GameObject("Rename", typeof(Button), typeof(TEMPChangeNicknameButton));

            foreach (var name in new[] { "Nemo", "Ahab" })
            {
                renameButton.GetComponent<Button>().onClick.Invoke();
                var window = MenuFixture.Shown<ChangeNickNameWindow>();
                Assert.Equal(account.Username, window.Input.text);
                // The leading space is dropped; the assertions below expect the name without it.
                window.Input.text = " " + name;
                Assert.True(window.ApplyButton.interactable);
                window.ApplyButton.onClick.Invoke();
            }

            Assert.Equal("Ahab", account.Username);
            // The new name is also pushed to the network player name.
            Assert.Equal("Ahab", PhotonNetwork.playerName);
            // Nemo was free; the second rename to Ahab cost 100 of the 150 hard.
            Assert.Equal(50, Currency.Hard);
        }

        [Fact]
        public void ChestTileBuysAndOpensItsChest()
        {
            var opening = MenuFixture.ChestOpening();
            var tile = MenuFixture.ChestTile("chest_small", ChestPreview.ChestPurchaseType.Currency);
            EngineHost.RunFrame(0.02f);
            Assert.Equal("CHEST/CHEST_SMALL", tile.ChestName.text);
            // chest_small's soft price from the definitions.
            Assert.Equal("100", tile.GetComponentInChildren<PriceViewWidget>().SoftCurrencyAmount.text);

            tile.GetComponent<Button>().onClick.Invoke();

            // The opening scene gets the loot to show.
            var loot = opening.RewardsPanel.Rewards;
            Assert.True(opening.OpenChestButton.gameObject.activeSelf);
            // chest_small draws two items, and its pool holds only bp_gun, so both draws are
            // bp_gun.
            Assert.Equal(2, loot.Count);
            Assert.All(loot, a => Assert.Equal("bp_gun", a.ItemId));
            Assert.Equal(2, Inventory.GetItemCount("bp_gun"));
            // 5000 - 100 for the chest.
            Assert.Equal(4900, Currency.Soft);
            // Once the chest is open, the rewards panel shows a blueprint tile for each.
            opening.RewardsPanel.gameObject.SetActive(true);
            RunFrames();
            Assert.Equal(new[] { "Blueprint", "Blueprint" }, opening.RewardsPanel.RewardsWrapper.GetComponentsInChildren<ChestItemWidget>().Select(MenuFixture.TileKind));
            // Opening chest_small a second time yields nothing.
            Assert.Null(Command.ChestModule.OpenChest("chest_small"));
        }

        [Fact]
        public void DailyBonusManagerStartsAndClaimsTheBonus()
        {
            var dailyBonus = _Core.GetModule<DailyBonusModule>();
            var stepChanges = 0;
            dailyBonus.OnStepChanged.Subscribe(() => stepChanges++);
            MenuFixture.Windows();
            // The port panel would pop the daily bonus window, whose calendar is not built here.
            MenuFixture.Panels("ShopMenu");
            // The server's clock is two hours ahead of the device's; commands go by the server's.
            ContainerHolder.Container.RegisterUnitySingleton<SharedTime>();
            // Two hours ahead, so a step end reckoned from the device's clock would fail the
            // 23-hour check below.
            DateTime serverNow = DateTime.UtcNow.AddHours(2);
            ContainerHolder.Container.Resolve<SharedTime>().Synchronize(serverNow.Ticks);
            new GameObject("Notifications").AddComponent<SystemNotificationsController>();
            // Only a player who has played a battle is given the bonus.
            PlayerPrefs.SetInt("MatchCount", 1);
            // The manager starts the bonus over the following frames.
            new GameObject("DailyBonus").AddComponent<DailyBonusManager>();
            for (int i = 0; i < 3; i++)
                EngineHost.RunFrame(0.02f);

            // The start gives a bonus whose first step can be claimed at once.
            Assert.Equal("bonus_a", dailyBonus.CurrentDailyBonus);
            Assert.Equal(1, dailyBonus.CurrentStep);

            // As the daily bonus window's buttons do.
            DailyBonusManager.Instance.ClaimDailyBonusReward();
            var rewards = MenuFixture.Shown<RewardNotificationWindow>();
            Assert.Equal("Windows/RewardNotificationWindow/DailyBonusHeader", rewards.HeadText.text);
            Assert.Equal("Currency", MenuFixture.TileKind(Assert.Single(rewards.ItemContainer.GetComponentsInChildren<RewardViewWidget>())));
            // Step 1 of bonus_a pays 10 hard: 150 + 10.
            Assert.Equal(160, Currency.Hard);
            Assert.Equal(2, dailyBonus.CurrentStep);
            // Proves the step's end was computed from the synchronized server time rather than the
            // device time.
            Assert.True(dailyBonus.StepTimeOfEnd > serverNow.AddHours(23).Ticks);

            // The next step has not ended yet.
            Command.DailyBonusModule.CompleteStep();
            // Completing step 2 early is refused: the step stays at 2 and its 500 soft is not
            // paid.
            Assert.Equal(2, dailyBonus.CurrentStep);
            Assert.Equal(5000, Currency.Soft);
            Assert.Equal(2, stepChanges);
        }

        [Fact]
        public void ClaimRewardButtonTakesTheBattleReward()
        {
            var result = new BattleResultData { Tier = 0, HasWin = true, EnemyDamageClamp01 = 0.5m, Kills = 1 };
            // With MinPercent 100, WinPercent 200, MaxDamagePercent 400 and MaxAchivmentPercent
            // 300, the weights are 0.1, 0.2, 0.4 and 0.3. One kill at KillsCost 5 over
            // AchivmentMaxQuality 10 gives the 5 / 10 achievement share.
            var quality = Command.BattleRewardModule.CalculateBattleReward(result);
            // 0.1 minimum + 0.2 win + 0.5 * 0.4 damage + 5 / 10 * 0.3 achievements
            Assert.Equal(0.65m, quality);

            var claim = new GameObject("Claim", typeof(Button), typeof(ClaimRewardButton));
            claim.GetComponent<Button>().onClick.Invoke();
            // 650 soft, 195 experience, and two loot draws of 10 soft.
            Assert.Equal(5670, Currency.Soft);
            Assert.Equal(195, _Core.GetModule<CaptainModule>().Experience);
            // Claiming clears the stored reward so it cannot be taken twice.
            Assert.Empty(_Core.GetModule<BattleRewardModule>().LastBattleReward);
            Assert.Equal(ApplicationState.Menu, ApplicationManager.State);
            // Resets the application state so later tests start from None.
            ApplicationManager.ForceState(ApplicationState.None);
        }

        [Fact]
        public void NotEnoughCurrency_ChangesNothing()
        {
            // ship_big costs 99999 soft, far over the 5000 held.
            Command.ShipModule.BuyShip("ship_big");
            // chest_gold costs 1000 hard against the 150 held.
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
            // None of the unknown ids spent any hard currency.
            Assert.Equal(150, Currency.Hard);

            // Command id 1 has no handler registered in the processor.
            var unknownCommand = MessagePackSerializer.Serialize(new S.CommandContainer { CommandId = 1, CommandData = new byte[0] });
            var processor = ContainerHolder.Container.Resolve<CommandProcessor>();
            // Unlike the refusals above, an unknown command id throws instead of returning.
            Assert.Throws<KeyNotFoundException>(() => processor.ExecuteCommand<object>(unknownCommand, null));
        }

        [Fact]
        public void State_SurvivesProfileRoundTrip()
        {
            Command.ShipModule.BuyShip("ship_b");
            Command.ShipModule.BuyBlueprint("bp_gun", 2);
            Command.AccountInfoModule.SetUsername("Nemo", true);

            // A MessagePack round trip of the profile, standing in for saving and reloading it.
            var profile = MessagePackSerializer.Deserialize<S.UserProfile>(MessagePackSerializer.Serialize(_Profile));
            // A new core with fresh definitions must rebuild every module's state from the profile
            // alone.
            var core = new SharedLogicCore(profile, SharedLogicFixture.Defs());

            Assert.Equal(2, core.GetModule<ShipModule>().OwnedShips.Count);
            // 5000 - 1000 for ship_b.
            Assert.Equal(4000, core.GetModule<CurrencyModule>().Soft);
            // 150 - 2 × 3 for the blueprints.
            Assert.Equal(144, core.GetModule<CurrencyModule>().Hard);
            Assert.Equal(2, core.GetModule<InventoryModule>().GetItemCount("bp_gun"));
            // With the second argument true, the rename cost nothing: hard is still 150 - 6.
            Assert.Equal("Nemo", core.GetModule<AccountInfoModule>().Username);
        }

        [Fact]
        public void CommandSentByAHandler_RunsAfterTheCommandThatRaisedIt()
        {
            // As HangarShipList selects a newly bought ship.
            Ships.OnHangarChanged.Subscribe(() => Command.ShipModule.SelectShip("ship_b"));
            Command.ShipModule.BuyShip("ship_b");

            // The nested SelectShip still took effect, so it ran after the purchase rather than
            // being dropped.
            Assert.Equal("ship_b", Ships.SelectedShipID);
        }
    }
}
