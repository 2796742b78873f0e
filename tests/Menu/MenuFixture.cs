using System;
using System.Linq;
using System.Reflection;
using DraviBex.SharedLogic;
using Tools.Localization;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Tests.Menu
{
    /// <summary>
    /// What the menu scene holds as engine assets: the definitions container beside the localization,
    /// the panels under a UIManager, and a WindowsManager with window templates. Widgets are built
    /// from their fields: one child object per Text, Button, Image, ... field (a button gets a
    /// "Text" child for its caption).
    /// </summary>
    public static class MenuFixture
    {
        private static readonly Type[] FilledTypes =
        {
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Button),
            typeof(Image), typeof(InputField), typeof(CanvasGroup), typeof(PriceViewWidget), typeof(ChestHintWidget),
            typeof(ChestRewardsPanel), typeof(Toggle), typeof(Slider), typeof(ShipWidget), typeof(Tools.UI.BadgeNotificationWidget),
        };

        public static DefinitionsContainer Definitions(Definitions defs, params LocalizationTable[] tables)
        {
            defs.OnAfterDeserialize();
            var container = new GameObject("Definitions").AddComponent<DefinitionsContainer>();
            SetField(container, "_Definitions", defs);
            SetField(container, "_localizationDefContainer", new LocalizationDefContainer { Tables = tables.ToList() });
            ContainerHolder.Container.RegisterInstance(container);
            DIHelper.InitLocalizationDI();
            return container;
        }

        public static WindowsManager Windows()
        {
            var manager = new GameObject("WindowsManager", typeof(RectTransform));
            manager.transform.SetParent(new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform);
            var windows = manager.AddComponent<WindowsManager>();
            windows.NotificationWindow = Template<NotificationWindow>();
            windows.PopUpDialogWindow = Template<PopUpDialogWindow>();
            windows.RewardNotificationWindow = Template<RewardNotificationWindow>();
            windows.RewardNotificationWindow.RewardViewWidget = RewardTile();
            windows.BuyShipWindow = Template<BuyShipWindow>();
            // The slot price container holds the price's text.
            new GameObject("Price", typeof(RectTransform), typeof(Text)).transform.SetParent(windows.BuyShipWindow.SlotPriceContainer);
            windows.ResetCaptainSkillsWindow = Template<ResetCaptainSkillsWindow>();
            windows.ChangeNickNameWindow = Template<ChangeNickNameWindow>();
            windows.BuyBlueprintsWindow = Template<BuyBlueprintsWindow>();
            windows.BuyBlueprintsWindow.BlueprintPreview = Preview();
            windows.HardCurrencyShopWindow = Template<HardCurrencyShopWindow>();
            windows.HardCurrencyShopWindow.HardShopItem = Build<global::Menu.UI.Panels.HardShopItemWidget>();
            return windows;
        }

        /// <summary>
        /// The menu's panels, the first one shown at start once a frame has run.
        /// </summary>
        public static UIManager Panels(params string[] names)
        {
            var ui = new GameObject("UI", typeof(RectTransform));
            ui.SetActive(false);
            foreach (string name in names)
                new GameObject(name, typeof(RectTransform), typeof(CanvasGroup)).transform.SetParent(ui.transform);
            var manager = ui.AddComponent<UIManager>();
            manager.DefaultPanel = names[0];
            ui.SetActive(true);
            return manager;
        }

        /// <summary>
        /// The one window of this type on screen.
        /// </summary>
        public static T Shown<T>() where T : BaseWindow
        {
            return Object.FindObjectsOfType<T>().Single(a => a.IsVisible);
        }

        /// <summary>
        /// The chest opening overlay of the menu scene.
        /// </summary>
        public static ChestOpenController ChestOpening()
        {
            var opening = Build<ChestOpenController>();
            var chestItem = Build<ChestItemWidget>();
            chestItem.RewardViewWidget = RewardTile();
            chestItem.AnimationCurve = new AnimationCurve();
            chestItem.gameObject.SetActive(true);
            opening.RewardsPanel.ChestItem = chestItem;
            opening.RewardsPanel.PopAnimationCurve = new AnimationCurve();
            opening.gameObject.SetActive(true);
            return opening;
        }

        /// <summary>
        /// A reward tile: under its first child a view for each kind of item, named as the
        /// definitions name the kinds, each with a Text for the count; a blueprint shows its
        /// preview.
        /// </summary>
        private static RewardViewWidget RewardTile()
        {
            var tile = Build<RewardViewWidget>();
            var views = new GameObject("Views", typeof(RectTransform));
            views.transform.SetParent(tile.transform);
            foreach (string kind in new[] { "Currency", "CurrencySoft", "AddXp", "Premium", "Blueprint", "Chest" })
            {
                var view = new GameObject(kind, typeof(RectTransform));
                view.transform.SetParent(views.transform);
                new GameObject("Count", typeof(RectTransform), typeof(Text)).transform.SetParent(view.transform);
            }
            tile.BlueprintPreview = Preview();
            tile.gameObject.SetActive(true);
            return tile;
        }

        /// <summary>
        /// A blueprint preview prefab: its count on a badge, which the preview hides for a single
        /// blueprint.
        /// </summary>
        public static BlueprintPreview Preview()
        {
            var preview = Build<BlueprintPreview>();
            var badge = new GameObject("Badge", typeof(RectTransform));
            badge.transform.SetParent(preview.transform);
            preview.ItemCount.transform.SetParent(badge.transform);
            preview.gameObject.SetActive(true);
            return preview;
        }

        /// <summary>
        /// The kind of item a reward tile shows: the name of its one active view.
        /// </summary>
        public static string TileKind(Component tile)
        {
            return ActiveChild(tile.GetComponentInChildren<RewardViewWidget>().transform.GetChild(0));
        }

        /// <summary>
        /// The name of the one active child, as of the views or states a widget switches between.
        /// </summary>
        public static string ActiveChild(Transform parent)
        {
            return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Single(a => a.gameObject.activeSelf).name;
        }

        /// <summary>
        /// A shop tile with the purchase button of its type, holding a price, and for an ad chest
        /// the cool-down lock.
        /// </summary>
        public static ChestPreview ChestTile(string chestId, ChestPreview.ChestPurchaseType purchaseType)
        {
            var tile = Build<ChestPreview>(typeof(Button));
            tile.ChestId = chestId;
            tile.PurchaseType = purchaseType;
            var button = new GameObject(purchaseType + "Button", typeof(RectTransform));
            button.transform.SetParent(tile.PurchaseViewsHost);
            var price = Build<PriceViewWidget>();
            price.transform.SetParent(button.transform);
            price.gameObject.SetActive(true);
            if (purchaseType == ChestPreview.ChestPurchaseType.Ad)
                Fill(tile.gameObject.AddComponent<AdChestTimeLimiter>());
            tile.gameObject.SetActive(true);
            return tile;
        }

        /// <summary>
        /// Active, as the window prefabs are: a window fills its texts before it shows.
        /// </summary>
        private static T Template<T>() where T : BaseWindow
        {
            T window = Build<T>();
            window.gameObject.SetActive(true);
            return window;
        }

        /// <summary>
        /// An inactive object holding the component, filled; it wakes once activated.
        /// </summary>
        public static T Build<T>(params Type[] components) where T : Component
        {
            var root = new GameObject(typeof(T).Name, new[] { typeof(RectTransform), typeof(CanvasGroup) }.Concat(components).ToArray());
            root.SetActive(false);
            T component = root.AddComponent<T>();
            Fill(component);
            return component;
        }

        public static void Fill(Component target)
        {
            foreach (FieldInfo field in target.GetType().GetFields().Where(a => FilledTypes.Contains(a.FieldType)))
            {
                var child = new GameObject(field.Name, typeof(RectTransform), typeof(CanvasGroup));
                child.transform.SetParent(target.transform);
                if (field.FieldType == typeof(Button))
                    new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(child.transform);

                object value = child;
                if (field.FieldType != typeof(GameObject))
                    value = child.GetComponent(field.FieldType) ?? child.AddComponent(field.FieldType);
                field.SetValue(target, value);

                // The game's own widgets are filled in turn.
                if (field.FieldType.Assembly == typeof(PriceViewWidget).Assembly)
                    Fill((Component)value);
            }
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
