using System;
using System.Linq;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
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

        private ShipModule Ships => _Core.GetModule<ShipModule>();
        private CurrencyModule Currency => _Core.GetModule<CurrencyModule>();

        /// <summary>
        /// Job 3: a ship node of the hangar strip selects its ship.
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
            Assert.Equal("143", cruiser.ShipForce.text);
            // The offer node shows the store's price.
            Assert.Equal("0.01$", nodes[2].HangarOfferPrice.text + nodes[2].HangarOfferCurrency.text);

            cruiser.Button.onClick.Invoke();

            Assert.Equal("ship_cruiser", Ships.SelectedShipID);
            Assert.Equal(new[] { false, true, false }, nodes.Select(a => a.SelectionFrame.gameObject.activeSelf));
        }

        /// <summary>
        /// Job 13: a tile of the soft currency shop chooses its pack, which the view's button buys.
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
    }
}
