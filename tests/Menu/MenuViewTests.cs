using System;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using Menu.UI.Graphs;
using Menu.UI.Panels;
using Tests.SharedLogic;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Command = DraviBex.SharedLogicClient.SharedLogicCommand;

namespace Tests.Menu
{
    /// <summary>
    /// Menu jobs entered where the player's click enters their views, over the game's own data:
    /// the definitions registered as the program registers them, the stats files, sprite sheets
    /// and shop configs of Resources, and a new player's profile.
    /// </summary>
    public class MenuViewTests : GameTest
    {
        private readonly SharedLogicCore _Core;

        public MenuViewTests()
        {
            DIHelper.InitApplicationDI();
            DIHelper.InitLocalizationDI();
            var defs = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs;
            _Core = SharedLogicFixture.Register(DefaultState.CreateDefaultState(defs, Guid.NewGuid()), defs);
            SetBackend(_Core);
        }

        public override void Dispose()
        {
            // The ships the hangar drew leave the static registry of ships.
            DestroyScene();
            base.Dispose();
        }

        private ShipModule Ships => _Core.GetModule<ShipModule>();
        private CurrencyModule Currency => _Core.GetModule<CurrencyModule>();
        private InventoryModule Inventory => _Core.GetModule<InventoryModule>();

        /// <summary>
        /// A ship node of the hangar strip selects its ship.
        /// </summary>
        [Fact]
        public void HangarShipNodeSelectsItsShip()
        {
            // The cruiser is bought before the strip opens, so the strip does not select it as new.
            Command.ShipModule.BuyShip("ship_cruiser");
            HangarShipList hangar = Hangar();
            EngineHost.RunFrame(0.02f);

            // The owned ships by tier, then the premium cruiser the store offers.
            ShipNodeWidget[] nodes = hangar.GetComponentsInChildren<ShipNodeWidget>();
            Assert.Equal(new[] { "ship_destroyer", "ship_cruiser", "ship_premium" }, nodes.Select(a => a.ShipId));
            ShipNodeWidget cruiser = nodes[1];
            Assert.Equal("ship_cruiser", cruiser.ShipView.sprite.name);
            Assert.Equal("Cruiser", cruiser.ShipTypeIcon.sprite.name);
            Assert.Equal("II", cruiser.ShipTier.text);
            // Rated from the cruiser's stats files: hull and default parts, gun and rockets.
            Assert.Equal("141", cruiser.ShipForce.text);
            // The offer node shows the store's price.
            Assert.Equal("0.01$", nodes[2].HangarOfferPrice.text + nodes[2].HangarOfferCurrency.text);

            cruiser.Button.onClick.Invoke();

            Assert.Equal("ship_cruiser", Ships.SelectedShipID);
            Assert.Equal(new[] { false, true, false }, nodes.Select(a => a.SelectionFrame.gameObject.activeSelf));
        }

        /// <summary>
        /// A tile of the soft currency shop chooses its pack, which the view's button buys.
        /// </summary>
        [Fact]
        public void SoftShopTileChoosesThePackTheButtonBuys()
        {
            // The shop panel's soft currency list, and its tile prefab.
            var shop = MenuFixture.Build<SoftShopContentView>();
            shop.SoftShopItem = MenuFixture.Build<SoftShopItemWidget>(typeof(Button));
            shop.SoftShopItem.gameObject.SetActive(true);
            shop.gameObject.SetActive(true);
            EngineHost.RunFrame(0.02f);

            SoftShopItemWidget[] tiles = shop.SoftShopItemContainer.GetComponentsInChildren<SoftShopItemWidget>();
            Assert.Equal(2, tiles.Length);
            SoftShopItemWidget big = tiles[1];
            Assert.Equal("soft_pack_big", big.Preview.sprite.name);
            Assert.Equal("45", big.Price.text);
            // The config's base amount of 4 500, and the bonus up to the product's 5 000.
            Assert.Equal("4 500", big.BaseValue.text);
            Assert.Equal(" + 500", big.BonusValue.text);

            big.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("45", shop.PurchaseButtonPrice.text);
            shop.PurchaseButton.onClick.Invoke();

            Assert.Equal(10000, Currency.Soft);
            Assert.Equal(105, Currency.Hard);
        }

        /// <summary>
        /// The deck's upgrade view buys the second deck, with the blueprint it lacks, and
        /// equips it.
        /// </summary>
        [Fact]
        public void UpgradeViewBuysAndEquipsADeck()
        {
            ShipUpgradePanel panel = UpgradePanel(UpgradeMenuType.Deck);

            // The destroyer's deck graph, a row a grade, each node previewed by the sheet's first deck.
            UpgradeNodeWidget[] nodes = panel.GetComponentsInChildren<UpgradeNodeWidget>();
            Assert.Equal(new[] { "ship_destroyer_deck", "ship_destroyer_deck_2" }, nodes.Select(a => a.ShipPartId));
            Assert.Equal(new[] { "MK-I", "MK-II" }, nodes.Select(a => a.GradeName.text));
            Assert.Equal(new[] { "deck_0", "deck_0" }, nodes.Select(a => a.PartView.sprite.name));
            Assert.Equal(new[] { true, false }, nodes.Select(a => a.EquipFrame.gameObject.activeSelf));
            UpgradeNodeWidget deck = nodes[1];
            Assert.False(deck.LockOverlay.enabled);

            deck.Button.onClick.Invoke();

            var button = panel.GetComponentInChildren<PurchaseUpgradePartButton>();
            var blueprint = panel.GetComponentInChildren<BlueprintPriceView>();
            Assert.Equal("Buy", MenuFixture.ActiveChild(button.StatesHost));
            Assert.Equal("300", button.SoftPrice.text);
            Assert.Equal("0/1", blueprint.BPCountText.text);
            Assert.Equal("Deck", blueprint.ItemViewHost.GetComponentInChildren<BlueprintPreview>().ItemView.sprite.name);
            Assert.Equal("Deck MK-II", panel.GetComponentInChildren<ShipPartDescription>().PartName.text);
            // The hangar draws the ship with the deck the player looks at.
            Assert.Equal("ship_destroyer_deck_2", HangarController.Instance.ViewedShip.GetComponentInChildren<ShipView>().Deck.name);

            // The missing blueprint is offered for its hard price; buying it goes on with the click.
            button.GetComponent<Button>().onClick.Invoke();
            var offer = MenuFixture.Shown<BuyBlueprintsWindow>();
            Assert.Equal("2", offer.PriceViewWidget.HardCurrencyAmount.text);
            offer.ApplyButton.onClick.Invoke();

            Assert.Equal("ship_destroyer_deck_2", Ships.SelectedShip.ShipDeckID);
            Assert.Equal(4700, Currency.Soft);
            Assert.Equal(148, Currency.Hard);
            Assert.Equal(0, Inventory.GetItemCount("bp_deck"));
            Assert.Equal(new[] { false, true }, nodes.Select(a => a.EquipFrame.gameObject.activeSelf));
            Assert.Equal("Equipped", MenuFixture.ActiveChild(button.StatesHost));
            Assert.False(blueprint.BlueprintViewHost.gameObject.activeSelf);

            // The first deck, owned and no longer equipped: the rows show the hull's base with the
            // equipped deck, and the change the first deck brings.
            EngineHost.RunFrame(0.02f);
            nodes[0].Button.onClick.Invoke();
            ShipStatView[] rows = panel.GetComponentInChildren<ShipPartsStatsHost>().GetComponentsInChildren<ShipStatView>();
            Assert.Equal(new[] { "Anti-air 20 -5", "Anti-ship 25 -5" }, rows.Select(a => $"{a.StatName.text} {a.StatBaseValue.text} {a.StatDeltaValue.text}"));
            Assert.Equal("Equip", MenuFixture.ActiveChild(button.StatesHost));
        }

        /// <summary>
        /// The main weapon's upgrade view buys and equips the second gun, then upgrades it
        /// with a blueprint bought for it.
        /// </summary>
        [Fact]
        public void UpgradeViewBuysEquipsAndUpgradesAGun()
        {
            ShipUpgradePanel panel = UpgradePanel(UpgradeMenuType.MainWeapon);

            WeaponUpgradeNodeWidget[] nodes = panel.GetComponentsInChildren<WeaponUpgradeNodeWidget>();
            Assert.Equal(new[] { "ship_destroyer_gun", "ship_destroyer_gun_2" }, nodes.Select(a => a.WeaponModelID));
            WeaponUpgradeNodeWidget gun = nodes[1];
            // A gun the ship does not have shows the first grade.
            Assert.Equal("GUN-I", gun.GradeName.text);
            gun.Button.onClick.Invoke();

            var button = panel.GetComponentInChildren<PurchaseUpgradeWeaponButton>();
            Assert.Equal("Buy", MenuFixture.ActiveChild(button.StatesHost));
            Assert.Equal("600", button.SoftPrice.text);

            // Bought and equipped in one click; the upgrade then needs a blueprint.
            button.GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Upgrade", MenuFixture.ActiveChild(button.StatesHost));
            Assert.Equal("150", button.SoftPrice.text);
            Assert.Equal("0/1", panel.GetComponentInChildren<WeaponBlueprintPriceView>().BPCountText.text);
            button.GetComponent<Button>().onClick.Invoke();
            MenuFixture.Shown<BuyBlueprintsWindow>().ApplyButton.onClick.Invoke();

            var ship = Ships.SelectedShip;
            var weapon = ship.Weapons[ship.EquippedWeapons[WeaponType.Main]];
            Assert.Equal("ship_destroyer_gun_2", weapon.WeaponModelID);
            Assert.Equal(1, weapon.WeaponUpgradeIndex);
            Assert.Equal(4250, Currency.Soft);
            Assert.Equal(147, Currency.Hard);
            Assert.Equal(0, Inventory.GetItemCount("bp_weapon"));
            Assert.Equal(new[] { false, true }, nodes.Select(a => a.EquipFrame.gameObject.activeSelf));
            Assert.Equal("GUN-II", gun.GradeName.text);
            // The next step's price: e^0.3 times the first step's.
            Assert.Equal("202", button.SoftPrice.text);
            Assert.Equal("Main weapon MK-II", panel.GetComponentInChildren<ShipWeaponDescription>().PartName.text);

            // The gun's rows: its stats at the first upgrade, and the change the next one brings.
            WeaponStatView[] rows = panel.GetComponentInChildren<WeaponsStatsHost>().GetComponentsInChildren<WeaponStatView>();
            Assert.Equal(new[] { "Damage 115 +5", "Reload speed 515 +15", "Range 153 +3", "Accuracy 1020 +20" },
                rows.Select(a => $"{a.StatName.text} {a.StatBaseValue.text} {a.StatDeltaValue.text}"));
            // In battle the upgrade adds to the gun's base damage of 110.
            Assert.Equal(115, ShipStatsConstructor.Construct(ship).MainWeaponStats.GetRawFieldValue(ShipStatName.Damage));
        }

        /// <summary>
        /// The hangar strip in its scroll view, with its node templates.
        /// </summary>
        private static HangarShipList Hangar()
        {
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(new GameObject("Hangar", typeof(RectTransform), typeof(ScrollRect)).transform);
            content.SetActive(false);
            var hangar = content.AddComponent<HangarShipList>();
            // The node prefabs, active as the strip's copies of them are.
            hangar.ShipNode = MenuFixture.Build<ShipNodeWidget>();
            hangar.ShipNode.gameObject.SetActive(true);
            hangar.BuyShipNode = new GameObject("BuyShipNode", typeof(RectTransform)).GetComponent<RectTransform>();
            hangar.BuySlotNode = new GameObject("BuySlotNode", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetActive(true);
            return hangar;
        }

        /// <summary>
        /// The menu's windows, the hangar drawing the selected ship, and the upgrade panel with its
        /// parts and weapons views, shown for the type as the hangar's upgrade marker shows it on
        /// a click.
        /// </summary>
        private static ShipUpgradePanel UpgradePanel(UpgradeMenuType type)
        {
            MenuFixture.Windows();
            // The drawn ship's weapons keep their shots' pools under the scene's pool host.
            new GameObject("PoolHost", typeof(PoolHost));
            new GameObject("Hangar").AddComponent<HangarController>();
            EngineHost.RunFrame(0.02f);
            var panel = MenuFixture.Build<ShipUpgradePanel>();
            UpgradeView<ShipPartsUpgradeView, ShipPartsGraphHost, UpgradeNodeWidget>(panel,
                typeof(ShipPartsStatsHost), typeof(PurchaseUpgradePartButton), typeof(BlueprintPriceView), typeof(ShipPartDescription))
                .UpgradeRow = new GameObject("UpgradeRow", typeof(RectTransform)).GetComponent<RectTransform>();
            UpgradeView<ShipWeaponsUpgradeView, WeaponsUpgradeHost, WeaponUpgradeNodeWidget>(panel,
                typeof(WeaponsStatsHost), typeof(PurchaseUpgradeWeaponButton), typeof(WeaponBlueprintPriceView), typeof(ShipWeaponDescription));
            // The stat row prefabs, active as the hosts' copies of them are.
            var partRow = panel.GetComponentInChildren<ShipPartsStatsHost>(true).StatView = MenuFixture.Build<ShipStatView>();
            var weaponRow = panel.GetComponentInChildren<WeaponsStatsHost>(true).StatView = MenuFixture.Build<WeaponStatView>();
            partRow.gameObject.SetActive(true);
            weaponRow.gameObject.SetActive(true);
            panel.SetUpgradeType(type);
            panel.gameObject.SetActive(true);
            return panel;
        }

        /// <summary>
        /// A view of the upgrade panel: the host of its nodes, with the node prefab, and the
        /// widgets following the host's selection; the main button holds a child for each state
        /// of either view's button, the blueprint price its preview prefab.
        /// </summary>
        private static THost UpgradeView<TView, THost, TNode>(Component panel, params Type[] widgets)
            where TView : ShipUpgradeView where THost : MonoBehaviour where TNode : Component
        {
            var view = MenuFixture.Build<TView>(typeof(UpgradeBlockSizeController));
            view.transform.SetParent(panel.transform);
            var host = new GameObject(typeof(THost).Name, typeof(RectTransform));
            host.transform.SetParent(view.transform);
            THost upgradeHost = host.AddComponent<THost>();
            // The node prefab, active as the host's copies of it are.
            TNode node = MenuFixture.Build<TNode>();
            node.gameObject.SetActive(true);
            typeof(THost).GetField("UpgradeNode").SetValue(upgradeHost, node);

            foreach (Type type in widgets)
            {
                var widget = new GameObject(type.Name, typeof(RectTransform));
                widget.transform.SetParent(view.transform);
                if (type.GetField("StatesHost") != null)
                    widget.AddComponent<Button>();
                var component = widget.AddComponent(type);
                MenuFixture.Fill(component);
                type.GetField("UpgradeHost").SetValue(component, upgradeHost);
                type.GetField("BlueprintPreview")?.SetValue(component, MenuFixture.Preview());
                if (type.GetField("StatesHost")?.GetValue(component) is Transform states)
                    foreach (string state in new[] { "Buy", "Equip", "Equipped", "Locked", "Upgrade", "Upgraded" })
                        new GameObject(state, typeof(RectTransform)).transform.SetParent(states);
            }
            return upgradeHost;
        }
    }
}
