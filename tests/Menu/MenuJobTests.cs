using System;
using System.Collections.Generic;
using System.Reflection;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using IAP;
using Menu.Config;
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
    /// The menu jobs that end in no shared-logic command: panels, language, settings, the ad
    /// cool-downs and a real-money purchase. They share the engine's state, so they run one at a
    /// time.
    /// </summary>
    public class MenuJobTests : GameTest
    {
        private readonly Definitions _Defs = new Definitions();

        public MenuJobTests()
        {
            var definitionsContainer = new GameObject("Definitions").AddComponent<DefinitionsContainer>();
            SetField(definitionsContainer, "_Definitions", _Defs);
            SetField(definitionsContainer, "_localizationDefContainer", new LocalizationDefContainer
            {
                Tables = new List<LocalizationTable>
                {
                    Table("en_US", "MainMenu/Port/SetNickName", "Set nickname"),
                    Table("ru_RU", "MainMenu/Port/SetNickName", "Введите имя"),
                }
            });
            ContainerHolder.Container.RegisterInstance(definitionsContainer);
            ContainerHolder.Container.RegisterInstance(new LocalizationData());
        }

        public override void Dispose()
        {
            ForgetSettings();
            SetConfig<HardShopConfig>(null);
            SetConfig<PremiumAccountShopConfig>(null);
            SetConfig<OfferShopConfig>(null);
            base.Dispose();
        }

        [Fact]
        public void ChangePanelButtonCrossfadesToItsPanel()
        {
            var ui = new GameObject("UI");
            ui.SetActive(false);
            CanvasGroup port = Panel(ui, "PortPanel");
            CanvasGroup shop = Panel(ui, "ShopMenu");
            var button = new GameObject("ShopButton", typeof(Button), typeof(ChangePanelButton));
            button.GetComponent<ChangePanelButton>().Panel = "ShopMenu";
            ui.AddComponent<UIManager>();
            ui.SetActive(true);
            EngineHost.RunFrame(0.02f);

            Assert.Same(port, UIManager.Instance.CurrentPanel);
            Assert.False(shop.gameObject.activeSelf);

            button.GetComponent<Button>().onClick.Invoke();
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
        public void LanguageSwitchRetranslatesAndIsKept()
        {
            var localization = ContainerHolder.Container.Resolve<LocalizationData>();
            var nickname = new LocalizedString("MainMenu/Port/SetNickName");
            int changes = 0;
            localization.OnChangeLocale += () => changes++;

            localization.CurrentLocale = "en_US";
            Assert.Equal("Set nickname", nickname.Value);
            localization.CurrentLocale = localization.Languages[1];

            Assert.Equal("Введите имя", nickname.Value);
            Assert.Equal(2, changes);
            Assert.Equal("ru_RU", PlayerPrefs.GetString("CurrentLocale"));
            Assert.Equal("ru_RU", new LocalizationData().CurrentLocale);
            // Unknown keys, empty ones and texts already translated come back unchanged.
            Assert.Equal("Windows/Unknown", LocalizedString.GetValue("Windows/Unknown"));
            Assert.Equal(string.Empty, LocalizedString.GetValue(string.Empty));
            Assert.Equal("Введите имя", LocalizedString.GetValue(nickname.Value));
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            Assert.True(GameSettings.Settings.MusicEnabled.AppliedValue);
            Assert.Equal(2, GameSettings.Settings.GraphicsLevel.AppliedValue);

            GameSettings.Settings.MusicEnabled.SetValue(false);
            GameSettings.Settings.GraphicsLevel.SetValue(0);
            GameSettings.Save();
            ForgetSettings();

            Assert.False(GameSettings.Settings.MusicEnabled.AppliedValue);
            Assert.True(GameSettings.Settings.SoundEnabled.AppliedValue);
            Assert.Equal(0, GameSettings.Settings.GraphicsLevel.AppliedValue);
        }

        [Fact]
        public void FreeGoldAndAdChestLockAfterTwoUsesForTenMinutes()
        {
            SetBackend("Initialized", true);
            _Defs.ChestDefDict["ad_chest"] = new ChestDef { Id = "ad_chest" };
            var sharedTime = new GameObject("SharedTime").AddComponent<SharedTime>();
            DateTime now = DateTime.UtcNow;
            sharedTime.Synchronize(now.Ticks);

            var root = new GameObject("Shop");
            root.SetActive(false);
            var freeGold = root.AddComponent<FreeGoldTimeManager>();
            freeGold.LockFreeGold = new GameObject("Lock").transform;
            freeGold.LockTEXT = new GameObject("LockText").AddComponent<Text>();
            var freeGoldButton = new GameObject("GetFreeGold", typeof(Button), typeof(GetFreeGold));
            freeGoldButton.transform.SetParent(root.transform);
            var chest = new GameObject("AdChest", typeof(Button));
            chest.transform.SetParent(root.transform);
            var preview = chest.AddComponent<ChestPreview>();
            preview.ChestId = "ad_chest";
            preview.PurchaseType = ChestPreview.ChestPurchaseType.Ad;
            preview.ChestName = new GameObject("Name").AddComponent<Text>();
            preview.ChestViewsHost = new GameObject("Views").AddComponent<RectTransform>();
            preview.PurchaseViewsHost = new GameObject("Buttons").AddComponent<RectTransform>();
            var adChest = chest.AddComponent<AdChestTimeLimiter>();
            adChest.LockFrame = new GameObject("ChestLock").transform;
            adChest.LockTEXT = new GameObject("ChestLockText").AddComponent<Text>();
            root.SetActive(true);
            EngineHost.RunFrame(0.02f);
            EngineHost.RunFrame(0.02f);

            // One use leaves the next one free a second later; the second locks for TimeDelta.
            freeGold.UseGetFreeGold();
            adChest.UseChest();
            sharedTime.Synchronize(now.AddSeconds(1).Ticks);
            EngineHost.RunFrame(0.02f);
            Assert.False(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.True(chest.GetComponent<Button>().interactable);

            freeGold.UseGetFreeGold();
            adChest.UseChest();
            EngineHost.RunFrame(0.02f);
            Assert.True(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.False(chest.GetComponent<Button>().interactable);
            Assert.Matches("^09:5[89]$", freeGold.LockTEXT.text);
            Assert.Matches("^09:5[89]$", adChest.LockTEXT.text);
            Assert.InRange(PlayerPrefs.GetInt("FreeGoldTimeRest"), now.TotalSeconds() + 1200, now.TotalSeconds() + 1201);

            sharedTime.Synchronize(now.AddSeconds(602).Ticks);
            EngineHost.RunFrame(0.02f);
            Assert.False(freeGold.LockFreeGold.gameObject.activeSelf);
            Assert.True(chest.GetComponent<Button>().interactable);
        }

        [Fact]
        public void RealMoneyPurchaseEndsUnpaid()
        {
            _Defs.ShipDefs.Add(new ShipDef { Id = "premium_ship", IsPremium = true });
            SetShopConfigs();
            var iap = new IAPManager();
            var results = new List<bool>();
            iap.OnPurchaseComplete += results.Add;

            Assert.True(iap.Initialized);
            Assert.Equal("$0.01", iap.GetProductData("hard_pack").localizedPriceString);
            Assert.NotNull(iap.GetProductData("premium_ship"));
            Assert.Null(iap.GetProductData("soft_pack"));

            iap.InitiatePurchase("hard_pack", PurchaseType.HardCurrency, "HardShop");
            iap.InitiatePurchase("premium_ship", PurchaseType.Ship, "ShipShop");

            Assert.Equal(new[] { false, false }, results);
        }

        [Fact]
        public void PaidShipPurchaseDeliversTheShip()
        {
            var sharedLogic = SharedLogicFixture.Register(SharedLogicFixture.NewProfile());
            _Defs.ShipDefs.Add(new ShipDef { Id = "ship_b", IsPremium = true });
            SetShopConfigs();
            var iap = new IAPManager();
            var results = new List<bool>();
            iap.OnPurchaseComplete += results.Add;
            FakeStore.PurchasesPaid = true;

            try
            {
                iap.InitiatePurchase("ship_b", PurchaseType.Ship, "ShipShop");
            }
            finally
            {
                FakeStore.PurchasesPaid = false;
            }

            Assert.Equal(new[] { true }, results);
            Assert.Contains(sharedLogic.GetModule<ShipModule>().OwnedShips, a => a.ShipModelID == "ship_b");
        }

        private static LocalizationTable Table(string locale, string key, string value)
        {
            return new LocalizationTable { Locale = locale, Strings = new List<LocalizationDef> { new LocalizationDef { Key = key, Value = value } } };
        }

        private static CanvasGroup Panel(GameObject ui, string name)
        {
            var panel = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
            panel.transform.SetParent(ui.transform);
            return panel.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Settings are read once per run; forgetting them stands for a restart.
        /// </summary>
        private static void ForgetSettings()
        {
            typeof(GameSettings).GetField("_Settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// The shop configs offer one hard currency pack.
        /// </summary>
        private static void SetShopConfigs()
        {
            var hardShop = ScriptableObject.CreateInstance<HardShopConfig>();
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
            typeof(SingletonScriptableObject<T>).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
