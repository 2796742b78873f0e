/*
 * Drives menu components in a bare engine and checks what they leave in windows, settings,
 * currency and inventory. The constructor registers the test's definitions with two localization
 * tables that share one key. Each test builds only the objects it needs, runs frames through
 * EngineHost, and clicks buttons by invoking their onClick. The purchase tests go through
 * RegisterStore, which sets up shared logic, shop configs and the IAPManager in that order.
 * Dispose clears the statics that the base reset leaves alone: the settings cache, four config
 * singletons and PurchaseManager's store.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using IAP;
using Menu.Config;
using Menu.UI.Settings;
using Tools;
using Tools.GameSettings;
using Tools.Localization;
using Tests.SharedLogic;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The menu jobs that end in no shared-logic command of their own, or reach it only through the
    /// ads or the store: panels, language, settings, rewarded ads with their cool-downs, real-money
    /// purchases and the quit dialogs.
    /// </summary>
    public class MenuJobTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test can add its own definitions here
        /// before it registers shared logic.
        /// </summary>
        private readonly Definitions _Defs = SharedLogicFixture.Defs();

        public MenuJobTests()
        {
            // Both tables hold the same key, so the language test can watch one text change. The
            // dropdown test expects its options in this order.
            MenuFixture.Definitions(_Defs,
                Table("en_US", "MainMenu/Port/SetNickName", "Set nickname"),
                Table("ru_RU", "MainMenu/Port/SetNickName", "Введите имя"));
        }

        /// <summary>
        /// The base reset rebuilds the engine, container, PlayerPrefs and Backend, but not these
        /// statics. Left set, they would carry one test's settings, configs or store into the next.
        /// </summary>
        public override void Dispose()
        {
            ForgetSettings();
            SetConfig<HardShopConfig>(null);
            SetConfig<PremiumAccountShopConfig>(null);
            SetConfig<OfferShopConfig>(null);
            SetConfig<ColorConfig>(null);
            // PurchaseManager keeps the store it resolved first.
            typeof(PurchaseManager).GetField("_IAPManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            base.Dispose();
        }

        [Fact]
        public void ChangePanelButtonCrossfadesToItsPanel()
        {
            // The UI stays inactive while its panels and UIManager are added, so the manager wakes
            // with every panel already in place.
            var ui = new GameObject("UI");
            ui.SetActive(false);
            CanvasGroup port = Panel(ui, "PortPanel");
            CanvasGroup shop = Panel(ui, "ShopMenu");
            // The button sits outside the UI and only names its target panel, "ShopMenu".
            var button = new GameObject("ShopButton", typeof(Button), typeof(ChangePanelButton));
            button.GetComponent<ChangePanelButton>().Panel = "ShopMenu";
            ui.AddComponent<UIManager>();
            ui.SetActive(true);
            // PortPanel, the first child, is expected to be current after this one frame, with the
            // shop panel inactive.
            EngineHost.RunFrame(0.02f);

            Assert.Same(port, UIManager.Instance.CurrentPanel);
            Assert.False(shop.gameObject.activeSelf);

            button.GetComponent<Button>().onClick.Invoke();
            // One 0.1 s frame starts the crossfade. The five frames after it bring the total to
            // 0.6 s, by which time the fade has ended with the shop at full alpha.
            EngineHost.RunFrame(0.1f);
            // Mid-fade no panel is current, so further switches are dropped.
            Assert.Null(UIManager.Instance.CurrentPanel);
            for (int i = 0; i < 5; i++)
                EngineHost.RunFrame(0.1f);

            Assert.Same(shop, UIManager.Instance.CurrentPanel);
            Assert.Equal(1f, shop.alpha);
            Assert.False(port.gameObject.activeSelf);
        }

        [Fact]
        public void LanguageDropdownRetranslatesTheShownWindowsAndIsKept()
        {
            var localization = ContainerHolder.Container.Resolve<LocalizationData>();
            // English is set before the window opens, so its head text starts as "Set nickname".
            localization.CurrentLocale = "en_US";
            MenuFixture.Windows();
            // The second key has no entry in any table, so it is shown unchanged; the assertion at
            // 636 relies on that.
            WindowsIntializers.ShowNotification("MainMenu/Port/SetNickName", "Windows/Unknown");
            var notice = MenuFixture.Shown<NotificationWindow>();
            Assert.Equal("Set nickname", notice.HeadText.text);
            var dropdown = new GameObject("Language", typeof(Dropdown), typeof(TEMPLocalizationDropdown)).GetComponent<Dropdown>();
            // The frame lets the dropdown fill its options from the registered tables and select
            // the current locale, at index 0.
            EngineHost.RunFrame(0.02f);
            Assert.Equal(new[] { "en_US", "ru_RU" }, dropdown.options.ConvertAll(a => a.text));
            Assert.Equal(0, dropdown.value);

            // Index 1 is ru_RU. The checks that follow run without another frame, so the change
            // has to take effect when the value is set.
            dropdown.value = 1;

            Assert.Equal("Введите имя", notice.HeadText.text);
            Assert.Equal("ru_RU", PlayerPrefs.GetString("CurrentLocale"));
            // A fresh LocalizationData also reports ru_RU, as it would after a restart.
            Assert.Equal("ru_RU", new LocalizationData().CurrentLocale);
            // Unknown keys, empty ones and texts already translated come back unchanged.
            Assert.Equal("Windows/Unknown", notice.MainText.text);
            Assert.Equal(string.Empty, LocalizedString.GetValue(string.Empty));
            Assert.Equal("Введите имя", LocalizedString.GetValue(notice.HeadText.text));
        }

        [Fact]
        public void SettingWidgetsChangeTheSettings_SavedOnLeaving()
        {
            // A blank ColorConfig takes the place of the one loaded from Resources. Dispose sets
            // it back to null.
            SetConfig(ScriptableObject.CreateInstance<ColorConfig>());
            MenuFixture.Panels("SettingsPanel", "PortPanel");
            var music = MenuFixture.Build<AudioSettingWidget>(typeof(Button));
            music.SettingType = AudioSettingType.Music;
            music.gameObject.SetActive(true);
            var graphics = MenuFixture.Build<GraphicsSettingWidget>(typeof(Button));
            // One child per graphics level goes under the host. After the click, child 1 is
            // inactive, with level 0 shown.
            for (int i = 0; i < GraphicsSettingWidget.GraphicLevelsCount; i++)
                new GameObject("Level", typeof(RectTransform)).transform.SetParent(graphics.GraphicLevelsHost);
            graphics.gameObject.SetActive(true);
            var exit = new GameObject("Exit", typeof(Button), typeof(ExitSettingsButton));
            EngineHost.RunFrame(0.02f);
            Assert.True(music.EnabledToggle.enabled);
            // The music toggle starts on and graphics start at Ultra. A single click takes
            // graphics from Ultra to Low, which is level 0.
            Assert.Equal("Graphics/Ultra", graphics.GraphicLevelName.text);

            music.GetComponent<Button>().onClick.Invoke();
            graphics.GetComponent<Button>().onClick.Invoke();
            Assert.False(music.EnabledToggle.enabled);
            Assert.Equal("Graphics/Low", graphics.GraphicLevelName.text);
            Assert.False(graphics.GraphicLevelsHost.GetChild(1).gameObject.activeSelf);

            // Leaving through the exit button saves the settings. Dropping the cache afterwards
            // makes the AppliedValue reads come from what was saved.
            exit.GetComponent<Button>().onClick.Invoke();
            ForgetSettings();

            Assert.False(GameSettings.Settings.MusicEnabled.AppliedValue);
            Assert.True(GameSettings.Settings.SoundEnabled.AppliedValue);
            Assert.Equal(0, GameSettings.Settings.GraphicsLevel.AppliedValue);
        }

        [Fact]
        public void RewardedAdsGiveGoldAndAChest_TwiceInTenMinutes()
        {
            // The ad gold pack gives 5 hard currency. The ad chest draws one item from pool_small.
            _Defs.ShopProductDefs.Add(new ShopProductDef { Id = "freehard_pack" });
            _Defs.ShopProductItemDefs.Add(new ShopProductItemDef { ProductId = "freehard_pack", ItemId = "currency_hard", Count = 5 });
            _Defs.ChestDefs.Add(new ChestDef { Id = "ad_chest", LootPoolId = "pool_small", LootItemCount = 1 });
            // The new profile starts with 150 hard currency, so the balance reads 155 after one ad
            // and 160 after two.
            var core = SharedLogicFixture.Register(SharedLogicFixture.NewProfile(), _Defs);
            SetBackend("SharedLogic", core);
            SetBackend("Initialized", true);
            MenuFixture.Windows();
            var opening = MenuFixture.ChestOpening();
            var sharedTime = new GameObject("SharedTime").AddComponent<SharedTime>();
            // The shared clock starts at real time. The test then moves it forward in steps: 1 s,
            // then 601 s.
            sharedTime.Synchronize(DateTime.UtcNow.Ticks);

            // The shop root stays inactive while its widgets are added, so the manager and its
            // button wake together.
            var root = new GameObject("Shop");
            root.SetActive(false);
            var freeGold = root.AddComponent<FreeGoldTimeManager>();
            MenuFixture.Fill(freeGold);
            var freeGoldButton = MenuFixture.Build<GetFreeGold>(typeof(Button));
            freeGoldButton.transform.SetParent(root.transform);
            freeGoldButton.gameObject.SetActive(true);
            var chest = MenuFixture.ChestTile("ad_chest", ChestPreview.ChestPurchaseType.Ad);
            chest.transform.SetParent(root.transform);
            var adChest = chest.GetComponent<AdChestTimeLimiter>();
            root.SetActive(true);
            for (int i = 0; i < 3; i++)
                EngineHost.RunFrame(0.02f);
            // The caption comes from the freehard_pack count of 5.
            Assert.Equal("+5", freeGoldButton.Gold_TEXT.text);

            // One use leaves the next one free a second later; the second locks for TimeDelta.
            long firstUse = sharedTime.Now.TotalSeconds();
            // The first use of each ad: gold is paid, a reward window shows a single Currency
            // tile, and the chest opening shows one bp_gun.
            freeGoldButton.GetComponent<Button>().onClick.Invoke();
            chest.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(155, core.GetModule<CurrencyModule>().Hard);
            var rewards = MenuFixture.Shown<RewardNotificationWindow>();
            Assert.Equal("Windows/RewardNotificationWindow/AdRewardHeader", rewards.HeadText.text);
            Assert.Equal("Currency", MenuFixture.TileKind(Assert.Single(rewards.ItemContainer.GetComponentsInChildren<RewardViewWidget>())));
            Assert.Equal("bp_gun", Assert.Single(opening.RewardsPanel.Rewards).ItemId);
            rewards.ConfirmButton.onClick.Invoke();
            // Confirming the window and moving the clock on 1 s leaves both ads free for a second
            // use.
            sharedTime.Synchronize(sharedTime.Now.AddSeconds(1).Ticks);
            EngineHost.RunFrame(0.5f);
            Assert.False(rewards.gameObject.activeSelf);
            Assert.False(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.True(chest.GetComponent<Button>().interactable);

            // The hidden reward window shows the second reward in place of the first.
            freeGoldButton.GetComponent<Button>().onClick.Invoke();
            chest.GetComponent<Button>().onClick.Invoke();
            EngineHost.RunFrame(0.02f);
            // The second reward reuses the same window instance instead of opening another.
            Assert.Same(rewards, MenuFixture.Shown<RewardNotificationWindow>());
            Assert.Equal("5", Assert.Single(rewards.ItemContainer.GetComponentsInChildren<RewardViewWidget>()).GetComponentInChildren<Text>().text);
            Assert.True(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.False(chest.GetComponent<Button>().interactable);
            // The lock counts down ten minutes from the second use, in minutes and seconds. Two
            // values are allowed because real time passes during the test.
            Assert.Matches("^09:5[89]$", freeGold.LockTEXT.text);
            Assert.Matches("^09:5[89]$", adChest.LockTEXT.text);
            // PlayerPrefs keeps the time in seconds: 1200 or 1201 after the first use.
            Assert.InRange(PlayerPrefs.GetInt("FreeGoldTimeRest"), firstUse + 1200, firstUse + 1201);
            Assert.Equal(160, core.GetModule<CurrencyModule>().Hard);
            Assert.Equal(2, core.GetModule<InventoryModule>().GetItemCount("bp_gun"));

            // 601 s later both locks have opened again.
            sharedTime.Synchronize(sharedTime.Now.AddSeconds(601).Ticks);
            EngineHost.RunFrame(0.02f);
            Assert.False(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.True(chest.GetComponent<Button>().interactable);
        }

        [Fact]
        public void RealMoneyPurchaseEndsUnpaid()
        {
            // This premium ship has no shop product, unlike in the paid test.
            _Defs.ShipDefs.Add(new ShipDef { Id = "premium_ship", IsPremium = true });
            var core = RegisterStore();
            var iap = ContainerHolder.Container.Resolve<IAPManager>();
            var results = new List<bool>();
            iap.OnPurchaseComplete += results.Add;

            // The store has initialized by the time it is first resolved.
            Assert.True(iap.Initialized);
            // hard_pack, the one pack in SetShopConfigs, has a price, and the premium ship has
            // product data too. soft_pack has none.
            Assert.Equal("$0.01", iap.GetProductData("hard_pack").localizedPriceString);
            Assert.NotNull(iap.GetProductData("premium_ship"));
            Assert.Null(iap.GetProductData("soft_pack"));

            // Without FakeStore.PurchasesPaid, both purchases report false. Currency stays at 150
            // and there is still one ship.
            PurchaseManager.PurchaseHardPack("hard_pack", "HardShop");
            PurchaseManager.PurchaseShip(_Defs.ShipDefDict["premium_ship"], "ShipShop");

            Assert.Equal(new[] { false, false }, results);
            Assert.Equal(150, core.GetModule<CurrencyModule>().Hard);
            Assert.Single(core.GetModule<ShipModule>().OwnedShips);

            // With no packs on sale, the hard currency shop still opens, with nothing selected.
            SetBackend("Initialized", true);
            // Emptying the pack list checks the window's empty case: it still opens, with no item
            // selected.
            SingletonScriptableObject<HardShopConfig>.Instance.BasicPacks.Clear();
            MenuFixture.Windows();
            WindowsIntializers.ShowHardCurrencyShopWindow(100);
            Assert.Null(MenuFixture.Shown<HardCurrencyShopWindow>().SelectedItem);
        }

        [Fact]
        public void PaidPurchasesDeliverTheirProducts()
        {
            // A premium ship is delivered as the shop product of its id, holding the ship.
            _Defs.ShipDefs.Add(new ShipDef { Id = "premium_ship", IsPremium = true });
            // The ship needs a default chassis, deck and structure, like the ships in BadgeTests.
            _Defs.ShipPartDefs.Add(new ShipPartDef { Id = "p_chassis", ShipId = "premium_ship", PartType = ShipPartType.Chassis, IsDefault = true });
            _Defs.ShipPartDefs.Add(new ShipPartDef { Id = "p_deck", ShipId = "premium_ship", PartType = ShipPartType.Deck, IsDefault = true });
            _Defs.ShipPartDefs.Add(new ShipPartDef { Id = "p_structure", ShipId = "premium_ship", PartType = ShipPartType.Structure, IsDefault = true });
            _Defs.ItemDefs.Add(new ItemDef { Id = "premium_ship", ItemType = ItemType.Ship });
            _Defs.ShopProductDefs.Add(new ShopProductDef { Id = "premium_ship" });
            _Defs.ShopProductItemDefs.Add(new ShopProductItemDef { ProductId = "premium_ship", ItemId = "premium_ship", Count = 1 });
            _Defs.ShopProductDefs.Add(new ShopProductDef { Id = "hard_pack" });
            _Defs.ShopProductItemDefs.Add(new ShopProductItemDef { ProductId = "hard_pack", ItemId = "currency_hard", Count = 100 });
            var core = RegisterStore();
            var results = new List<bool>();
            ContainerHolder.Container.Resolve<IAPManager>().OnPurchaseComplete += results.Add;
            // The flag is static, so the finally resets it even if a purchase throws; otherwise it
            // would leak into later tests.
            FakeStore.PurchasesPaid = true;

            try
            {
                PurchaseManager.PurchaseHardPack("hard_pack", "HardShop");
                PurchaseManager.PurchaseShip(_Defs.ShipDefDict["premium_ship"], "ShipShop");
            }
            finally
            {
                FakeStore.PurchasesPaid = false;
            }

            Assert.Equal(new[] { true, true }, results);
            // 150 from the new profile plus the pack's 100.
            Assert.Equal(250, core.GetModule<CurrencyModule>().Hard);
            var ships = core.GetModule<ShipModule>();
            Assert.Contains(ships.OwnedShips, a => a.ShipModelID == "premium_ship");
            // The premium ship brings its own slot.
            Assert.Equal(3, ships.OwnedSlotCount);
        }

        [Fact]
        public void QuitDialogsLeaveTheBattleOrCloseTheGame()
        {
            MenuFixture.Windows();
            new GameObject("GameManager").AddComponent<GameManager>();
            // Time runs at 1 so the dialog's switch to 0 can be seen.
            Time.timeScale = 1f;

            WindowsIntializers.ShowExitGameDialog();
            var dialog = MenuFixture.Shown<PopUpDialogWindow>();
            Assert.Equal("Windows/ExitGame/IsExitGame", dialog.MainText.text);
            Assert.Equal("OverTexts/Discard", dialog.ButtonSecond.GetComponentInChildren<Text>().text);
            // Confirming the battle exit stops time and moves the application state to Menu.
            // ForceState then puts it back to None.
            dialog.ButtonFirst.onClick.Invoke();
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(ApplicationState.Menu, ApplicationManager.State);
            ApplicationManager.ForceState(ApplicationState.None);

            // Discarding closes only the dialog.
            WindowsIntializers.ShowCloseApplicationDialog();
            // ButtonSecond is the Discard button checked above.
            MenuFixture.Shown<PopUpDialogWindow>().ButtonSecond.onClick.Invoke();
            Assert.False(dialog.IsVisible);
            Assert.False(EngineHost.QuitRequested);

            WindowsIntializers.ShowCloseApplicationDialog();
            MenuFixture.Shown<PopUpDialogWindow>().ButtonFirst.onClick.Invoke();
            // Confirming the close dialog only records a quit request in EngineHost.
            Assert.True(EngineHost.QuitRequested);
        }

        /// <summary>
        /// The shared logic over a new profile, and the store as DIHelper registers it, offering
        /// one hard currency pack.
        /// </summary>
        private SharedLogicCore RegisterStore()
        {
            // Shared logic and shop configs are set before IAPManager is registered. The tests
            // resolve it only afterwards and read hard_pack from it.
            var core = SharedLogicFixture.Register(SharedLogicFixture.NewProfile(), _Defs);
            SetBackend("SharedLogic", core);
            SetShopConfigs();
            ContainerHolder.Container.RegisterSingleton<IAPManager>();
            return core;
        }

        private static LocalizationTable Table(string locale, string key, string value)
        {
            return new LocalizationTable { Locale = locale, Strings = new List<LocalizationDef> { new LocalizationDef { Key = key, Value = value } } };
        }

        private static CanvasGroup Panel(GameObject ui, string name)
        {
            // The CanvasGroup is what UIManager fades; the crossfade test reads its alpha.
            var panel = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
            panel.transform.SetParent(ui.transform);
            return panel.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Settings are read once per run; forgetting them stands for a restart.
        /// </summary>
        private static void ForgetSettings()
        {
            // The next read of GameSettings.Settings loads the settings again.
            typeof(GameSettings).GetField("_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// The shop configs offer one hard currency pack.
        /// </summary>
        private static void SetShopConfigs()
        {
            var hardShop = ScriptableObject.CreateInstance<HardShopConfig>();
            // ReplacementPacks is set to an empty list rather than left unset, as are the other
            // shops' lists below.
            hardShop.BasicPacks = new List<HardShopItem> { new HardShopItem { PackId = "hard_pack" } };
            hardShop.ReplacementPacks = new List<HardShopItem>();
            var premiumShop = ScriptableObject.CreateInstance<PremiumAccountShopConfig>();
            premiumShop.BasicPacks = new List<PremiumAccountShopItem>();
            premiumShop.ReplacementPacks = new List<PremiumAccountShopItem>();
            var offerShop = ScriptableObject.CreateInstance<OfferShopConfig>();
            offerShop.BasicPacks = new List<OfferShopItem>();
            SetConfig(hardShop);
            SetConfig(premiumShop);
            SetConfig(offerShop);
        }

        /// <summary>
        /// The config assets are loaded from Resources by type name; a test puts its own in place.
        /// </summary>
        private static void SetConfig<T>(T config) where T : SingletonScriptableObject<T>
        {
            // Writing the singleton's static field directly puts the test's config in place, or
            // clears it with null.
            typeof(SingletonScriptableObject<T>).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }
    }
}
