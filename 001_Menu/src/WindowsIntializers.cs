/*
 * Static helpers that open the game's dialogs, notifications and shop pop-ups. Each one fetches a
 * window from WindowsManager, fills that window's Init object with localized text and button
 * callbacks, and calls Show. Purchase flows resolve CurrencyModule and other shared-logic modules
 * when a button is clicked, so balances are current at that moment. They send orders through
 * PurchaseManager, and when the player is short they chain into the hard- or soft-currency shop
 * with callbacks that reopen the first window. The shop windows get pack lists built here: up to
 * three currency packs chosen around a required amount, or up to four premium-account packs, all
 * ordered by the count of their first content entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using Tools;
using UnityEngine;
using Object = UnityEngine.Object;

public class WindowsIntializers : MonoBehaviour
{
    /// <summary>
    /// Asks for confirmation before leaving the current game. The confirm button calls
    /// GameManager.LeaveGame; the discard and close buttons are given null actions, so they add
    /// nothing beyond PopUpDialogWindow's own handling.
    /// </summary>
    public static void ShowExitGameDialog()
    {
        PopUpDialogWindow window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<PopUpDialogWindow>();
        string message = LocalizedString.GetValue("Windows/ExitGame/IsExitGame");
        string buttonSecondText = LocalizedString.GetValue("OverTexts/Discard");
        string buttonFirstText = LocalizedString.GetValue("Windows/ExitGame/ExitGameApply");

        var initData = new PopUpDialogWindow.PopUpDialogWindowInit
        {
            HeadText = string.Empty,
            Message = message,
            ButtonFirstText = buttonFirstText,
            ButtonFirstAction = SingletonBehaviour<GameManager>.Instance.LeaveGame,
            ButtonSecondText = buttonSecondText,
            ButtonSecondAction = null,
            CloseButtonAction = null
        };

        window.Show(initData);
    }

    /// <summary>
    /// Same layout as the exit-game dialog, but confirming calls Application.Quit, which Unity
    /// ignores while running in the editor.
    /// </summary>
    public static void ShowCloseApplicationDialog()
    {
        PopUpDialogWindow window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<PopUpDialogWindow>();
        string message = LocalizedString.GetValue("Windows/CloseApplication/IsCloseGame");
        string buttonSecondText = LocalizedString.GetValue("OverTexts/Discard");
        string buttonFirstText = LocalizedString.GetValue("Windows/CloseApplication/Close");

        var initData = new PopUpDialogWindow.PopUpDialogWindowInit
        {
            HeadText = string.Empty,
            Message = message,
            ButtonFirstText = buttonFirstText,
            ButtonFirstAction = () => { Application.Quit(); },
            ButtonSecondText = buttonSecondText,
            ButtonSecondAction = null,
            CloseButtonAction = null
        };

        window.Show(initData);
    }

    /// <summary>
    /// Opens the ship purchase window. A null definition shows nothing, so callers need no check of
    /// their own.
    /// </summary>
    public static void ShowBuyShipWindow(ShipDef shipDef)
    {
        if (shipDef == null)
        {
            return;
        }

        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<BuyShipWindow>();
        var headTextValue = new LocalizedString("Windows/BuyShipWindow/BuyShipWindowHead");

        var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        var currencyModule = sharedLogic.GetModule<CurrencyModule>();
        var shipModule = sharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>();

        // Cost of the ship plus one extra slot, both in hard currency. For example, PriceHard 100
        // and NextSlotPrice 50 give 150.
        var hardCost = shipDef.PriceHard + shipModule.NextSlotPrice;
        // Preselects the slot option only for non-premium ships the player can afford together
        // with the slot; with the numbers above, that needs Hard of at least 150.
        var buySlot = !shipDef.IsPremium && currencyModule.Hard >= hardCost;

        var initData = new BuyShipWindow.BuyShipWindowInit
        {
            HeadText = headTextValue.Value,
            CloseButtonAction = null,
            DiscardButtonAction = null,

            ConfirmButtonAction = () =>
            {
                // Recomputed when Confirm is clicked from window.ShouldBuySlot instead of reusing
                // buySlot, because the player may have toggled the slot option since the window
                // opened. With the numbers above this gives 150 with the slot and 100 without.
                var paymentHard = shipDef.PriceHard + (window.ShouldBuySlot ? shipModule.NextSlotPrice : 0);

                // Premium ships skip all slot and balance checks and go straight to PurchaseShip
                // with the "ShipShop" cart tag.
                if (shipDef.IsPremium)
                {
                    PurchaseManager.PurchaseShip(shipDef, "ShipShop");
                }
                else if(!window.ShouldBuySlot && shipModule.EmptySlotsCount <= 0)
                {
                    // Reached when the player declined the extra slot and has no empty slot left,
                    // so a notification explains why the purchase cannot go ahead as chosen.
                    var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();
                    // Both notification buttons run this. It turns the slot option on and shows
                    // the buy window again, so however the message is dismissed, the player
                    // returns to a purchase that now includes the slot.
                    Action notificationAction = () =>
                    {
                        window.BuySlot(true);
                        window.Show();
                    };
                    var notificationInitData =
                        new NotificationWindow.NotificationWindowInit
                        {
                            HeadText = string.Empty,
                            Message = LocalizedString.GetValue("Windows/BuyShip/NoFreeSlots"),
                            ConfirmButtonText = LocalizedString.GetValue("OverTexts/Confirm"),
                            CloseButtonAction = notificationAction,
                            ConfirmButtonAction = notificationAction
                        };

                    windowNotification.Show(notificationInitData);
                    // The buy window is hidden while the notification is up; notificationAction is
                    // what brings it back.
                    window.Hide();
                }
                else if (currencyModule.CheckCurrency(shipDef.PriceSoft, paymentHard))
                {
                    // When both are bought, the slot order is sent before the ship order.
                    if (window.ShouldBuySlot)
                    {
                        PurchaseManager.PurchaseSlot();
                    }
                    PurchaseManager.PurchaseShip(shipDef, "ShipShop");
                    // After a successful order the UI switches to the port panel and the buy
                    // window is hidden.
                    SingletonBehaviour<UIManager>.Instance.SetCurrentPanel("PortPanel");
                    window.Hide();
                }
                else
                {
                        // Passed to the currency shop as both its purchase-complete and cancel
                        // callbacks. It reopens the buy window only while the player owns no ship
                        // whose ShipModelID equals shipDef.Id.
                        Action actionAfterCancel = () =>
                        {
                            var hasShip = shipModule.OwnedShips.Find(x => x.ShipModelID == shipDef.Id);
                            if (hasShip == null)
                            {
                                window.Show();
                            }
                        };
                        // Hard currency is checked first, so when both balances are short the hard
                        // shop opens, asking for the hard difference. For example, paymentHard 150
                        // and Hard 120 request 30.
                        if (currencyModule.Hard < paymentHard)
                        {
                            ShowHardCurrencyShopWindow(paymentHard - currencyModule.Hard, true, actionAfterCancel, actionAfterCancel);
                        }
                        else if (currencyModule.Soft < shipDef.PriceSoft)
                        {
                            // Only a soft shortfall opens the soft shop; the amount requested is
                            // PriceSoft minus the current soft balance.
                            ShowSoftCurrencyShopWindow(shipDef.PriceSoft - currencyModule.Soft, true, actionAfterCancel, actionAfterCancel);
                        }
                    // The buy window is hidden before the shop appears; actionAfterCancel may show
                    // it again later.
                    window.Hide();
                }
            },

            ActionPurchaseComplete = () =>
            {
                // Runs when BuyShipWindow reports a finished purchase and moves the UI to the port
                // panel.
                SingletonBehaviour<UIManager>.Instance.SetCurrentPanel("PortPanel");
            },

            Ship = shipDef,
            BuySlot = buySlot
        };

        window.Show(initData);
    }

    /// <summary>
    /// Confirmation for selling an owned ship. A null ship shows nothing.
    /// </summary>
    public static void ShowSellShipWindow(ShipData ship)
    {
        if (ship == null)
        {
            return;
        }
        // The model id is read when the dialog opens and captured by the confirm lambda. A null or
        // empty id makes the confirm button do nothing.
        var shipId = ship.ShipModelID;
        PopUpDialogWindow window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<PopUpDialogWindow>();
        string headText = LocalizedString.GetValue("Windows/SellShip/Head");
        string message = LocalizedString.GetValue("Windows/SellShip/SellShipMessage");
        string buttonSecondText = LocalizedString.GetValue("OverTexts/Discard");
        string buttonFirstText = LocalizedString.GetValue("Windows/ExitGame/ApplySellShip");

        var initData = new PopUpDialogWindow.PopUpDialogWindowInit
        {
            HeadText = headText,
            Message = message,
            ButtonFirstText = buttonFirstText,
            ButtonFirstAction = () =>
            {
                if (!String.IsNullOrEmpty(shipId))
                {
                    PurchaseManager.SellShip(shipId);
                }
            },
            ButtonSecondText = buttonSecondText,
            ButtonSecondAction = null,
            CloseButtonAction = null
        };

        window.Show(initData);
    }

    /// <summary>
    /// Informs the player that the ship cannot be sold. The dialog has an OK button and no
    /// callbacks.
    /// </summary>
    public static void ShowCanNotSellShipNotification()
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();
        string message = LocalizedString.GetValue("Windows/SellShip/CanNotSellShip");
        string buttonText = LocalizedString.GetValue("OverTexts/OK");

        var initData =
            new NotificationWindow.NotificationWindowInit
            {
                HeadText = string.Empty,
                Message = message,
                ConfirmButtonText = buttonText,
                CloseButtonAction = null,
                ConfirmButtonAction = null
            };

        windowNotification.Show(initData);
    }

    /// <summary>
    /// General-purpose notification with a caller-given header and message and a localized Confirm
    /// button. No callbacks are attached.
    /// </summary>
    public static void ShowNotification(string header, string message)
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();
        string buttonText = LocalizedString.GetValue("OverTexts/Confirm");

        var initData =
            new NotificationWindow.NotificationWindowInit
            {
                HeadText = header,
                Message = message,
                ConfirmButtonText = buttonText,
                CloseButtonAction = null,
                ConfirmButtonAction = null
            };

        windowNotification.Show(initData);
    }

    /// <summary>
    /// Overload that takes its own button text. Setting blocking to true sets CanClose to false.
    /// The window is returned so the caller can keep acting on it after it is shown.
    /// </summary>
    public static NotificationWindow ShowBackendNotification(string header, string message, string buttonText, Action buttonAction, bool blocking = false)
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();

        var initData =
            new NotificationWindow.NotificationWindowInit
            {
                HeadText = header,
                Message = message,
                ConfirmButtonText = buttonText,
                CloseButtonAction = null,
                ConfirmButtonAction = buttonAction,
                CanClose = !blocking
            };

        windowNotification.Show(initData);

        return windowNotification;
    }

    /// <summary>
    /// Same as the overload above, but the button text is the localized Confirm string and
    /// buttonAction may be left null.
    /// </summary>
    public static NotificationWindow ShowBackendNotification(string header, string message, Action buttonAction = null, bool blocking = false)
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();
        string buttonText = LocalizedString.GetValue("OverTexts/Confirm");

        var initData =
            new NotificationWindow.NotificationWindowInit
            {
                HeadText = header,
                Message = message,
                ConfirmButtonText = buttonText,
                CloseButtonAction = null,
                ConfirmButtonAction = buttonAction,
                CanClose = !blocking
            };

        windowNotification.Show(initData);

        return windowNotification;
    }

    /// <summary>
    /// Shows the new-version window with buttonAction wired as its download action, and returns the
    /// window to the caller.
    /// </summary>
    public static NewVesionWindow ShowNewVersionWindow(Action buttonAction = null)
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NewVesionWindow>();

        var initData =
            new NewVesionWindow.NewVesionWindowInit
            {
                DownloadAction = buttonAction
            };

        window.Show(initData);

        return window;
    }
    /// <summary>
    /// Both the close and confirm buttons call ApplicationManager.NavigateToMenu, so the player
    /// returns to the menu however the notification is dismissed.
    /// </summary>
    public static void ShowJoinRoomFailedNotification(string message)
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<NotificationWindow>();
        string buttonText = LocalizedString.GetValue("OverTexts/Confirm");

        var initData =
            new NotificationWindow.NotificationWindowInit
            {
                HeadText = string.Empty,
                Message = message,
                ConfirmButtonText = buttonText,
                CloseButtonAction = ApplicationManager.NavigateToMenu,
                ConfirmButtonAction = ApplicationManager.NavigateToMenu
            };

        windowNotification.Show(initData);
    }

    [Obsolete]
    public static void ShowGoldRewardNotificationWindow(int freeHardCount)
    {
        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<GoldRewardNotificationWindow>();
        string bodyMessage = LocalizedString.GetValue("Windows/FreeGoldNotificationWindow/RewardMessage");
        // The localized template gets freeHardCount as argument {0} through string.Format. A
        // template that uses any higher placeholder index would throw a FormatException.
        var message = string.Format(bodyMessage, freeHardCount);
        var initData =
            new GoldRewardNotificationWindow.GoldRewardNotificationWindowInit
            {
                Message = message,
                CloseButtonAction = null,
                ConfirmButtonAction = null
            };

        windowNotification.Show(initData);
    }

    /// <summary>
    /// Wraps RewardNotificationWindow with the daily-bonus header.
    /// </summary>
    public static void DailyBonusRewardNotificationWindow(List<InventoryItemData> rewardItems)
    {
        var header = LocalizedString.GetValue("Windows/RewardNotificationWindow/DailyBonusHeader");
        RewardNotificationWindow(header, rewardItems);
    }
    /// <summary>
    /// Wraps RewardNotificationWindow with the ad-reward header.
    /// </summary>
    public static void AdRewardNotificationWindow(List<InventoryItemData> rewardItems)
    {
        var header = LocalizedString.GetValue("Windows/RewardNotificationWindow/AdRewardHeader");
        RewardNotificationWindow(header, rewardItems);
    }
    /// <summary>
    /// Shared body of the two wrappers above. When Utils.IsNullOrEmpty holds for rewardItems, no
    /// window is shown.
    /// </summary>
    private static void RewardNotificationWindow(string header, List<InventoryItemData> rewardItems)
    {
        if(Utils.IsNullOrEmpty(rewardItems))
        {
            return;
        }

        var windowNotification = SingletonBehaviour<WindowsManager>.Instance.GetWindow<RewardNotificationWindow>();
        var initData =
            new RewardNotificationWindow.RewardNotificationWindowInit
            {
                Header = header,
                ConfirmButtonAction = null,
                RewardItems = rewardItems,

            };

        windowNotification.Show(initData);
    }

    /// <summary>
    /// Nickname change window. Costs and balances are read only when Apply is clicked.
    /// </summary>
    public static void ShowChangeNickNameWindow()
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<ChangeNickNameWindow>(); ;

        var initData =
            new ChangeNickNameWindow.ChangeNickNameWindowInit
            {
                CloseButtonAction = null,
                DiscardButtonAction = null,

                ApplyButtonAction = () =>
                {
                    var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                    var currencyModule = sharedLogic.GetModule<CurrencyModule>();
                    var accountInfoModule = sharedLogic.GetModule<AccountInfoModule>();
                    // A free change skips the balance check. Otherwise CheckCurrency must accept
                    // both the soft and the hard cost.
                    if (accountInfoModule.CanChangeUsernameForFree ||
                        currencyModule.CheckCurrency(accountInfoModule.ChangeUsernameSoftCost, accountInfoModule.ChangeUsernameHardCost))
                    {
                        var username = window.GetInputValue();
                        PurchaseManager.PurchaseUsername(username);

                        // The Photon player name is set right after the purchase order is sent,
                        // without waiting for its outcome.
                        PhotonNetwork.playerName = username;
                    }
                    else if (currencyModule.Hard < accountInfoModule.ChangeUsernameHardCost)
                    {
                        // Passing window.Show as both callbacks reopens the nickname window after
                        // the player buys currency or cancels. A hard shortage is handled before a
                        // soft one.
                        WindowsIntializers.ShowHardCurrencyShopWindow(accountInfoModule.ChangeUsernameHardCost - currencyModule.Hard, true, window.Show, window.Show);
                    }
                    else if (currencyModule.Soft < accountInfoModule.ChangeUsernameSoftCost)
                    {
                        WindowsIntializers.ShowSoftCurrencyShopWindow(accountInfoModule.ChangeUsernameSoftCost - currencyModule.Soft, true, window.Show, window.Show);
                    }
                }
            };

        window.Show(initData);
    }

    /// <summary>
    /// Captain skill reset window, built the same way as the nickname window but without a free
    /// option.
    /// </summary>
    public static void ShowResetCaptainSkillsWindow()
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<ResetCaptainSkillsWindow>(); ;

        var initData =
            new ResetCaptainSkillsWindow.ResetCaptainSkillsWindowInit
            {
                CloseButtonAction = null,
                DiscardButtonAction = null,

                ApplyButtonAction = () =>
                {
                    var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                    var currencyModule = sharedLogic.GetModule<CurrencyModule>();
                    var captainModule = sharedLogic.GetModule<CaptainModule>();
                    // CheckCurrency has to accept both reset costs. Otherwise the shortfall
                    // branches below open a shop and then return here through window.Show.
                    if (currencyModule.CheckCurrency(captainModule.ResetSkillsSoftCost, captainModule.ResetSkillsHardCost))
                    {
                        PurchaseManager.PurchaseResetSkills();
                    }
                    else if (currencyModule.Hard < captainModule.ResetSkillsHardCost)
                    {
                        WindowsIntializers.ShowHardCurrencyShopWindow(captainModule.ResetSkillsHardCost - currencyModule.Hard, true, window.Show, window.Show);
                    }
                    else if (currencyModule.Soft < captainModule.ResetSkillsSoftCost)
                    {
                        WindowsIntializers.ShowSoftCurrencyShopWindow(captainModule.ResetSkillsSoftCost - currencyModule.Soft, true, window.Show, window.Show);
                    }
                }
            };

        window.Show(initData);
    }

    /// <summary>
    /// The window only triggers the claim; DailyBonusManager carries it out.
    /// </summary>
    public static void ShowDailyBonusWindow()
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<DailyBonusWindow>();

        var initData =
            new DailyBonusWindow.DailyBonusWindowInit
            {
                GetRewardAction = () =>
                {
                    SingletonBehaviour<DailyBonusManager>.Instance.ClaimDailyBonusReward();
                }
            };

        window.Show(initData);
    }

    public static void ShowBuyBlueprintsWindow(BlueprintDef blueprintDef, int needCount, Action actionPurchaseComplete)
    {
        // Nothing is shown for a need of zero or less, a missing definition, or a definition with
        // a non-positive HardCost.
        if (needCount <= 0)
        {
            return;
        }
        if (blueprintDef == null || blueprintDef.HardCost <= 0)
        {
            return;
        }
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<BuyBlueprintsWindow>();

        // The total is fixed when the window opens and is paid only in hard currency. For example,
        // HardCost 15 and needCount 4 give 60.
        var needHard = blueprintDef.HardCost * needCount;

        var initData =
            new BuyBlueprintsWindow.BuyBlueprintsWindowInit
            {
                CloseButtonAction = null,
                DiscardButtonAction = null,

                ApplyButtonAction = () =>
                {
                    var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                    var currencyModule = sharedLogic.GetModule<CurrencyModule>();
                    if (currencyModule.Hard >= needHard)
                    {
                        PurchaseManager.PurchaseBlueprint(blueprintDef.Id, needCount);
                        if (actionPurchaseComplete != null)
                        {
                            // The completion callback runs right after the order is sent, not
                            // after any confirmation of it.
                            actionPurchaseComplete();
                        }
                    }
                    else if (currencyModule.Hard < needHard)
                    {
                        // Offers are turned off for this shop, and window.Show reopens the
                        // blueprint window once the player buys currency or cancels.
                        WindowsIntializers.ShowHardCurrencyShopWindow(needHard - currencyModule.Hard, false, window.Show, window.Show);
                    }
                },

                BlueprintDef = blueprintDef,
                NeedCount = needCount,
            };

        window.Show(initData);
    }

    /// <summary>
    /// Looks up a blueprint definition by id through the indexer with no existence check, so
    /// callers should pass an id that the definitions contain.
    /// </summary>
    public static BlueprintDef GetBlueprintDef(string blueprintId)
    {
        var defsContainer = UnityDI.ContainerHolder.Container.Resolve<DefinitionsContainer>();
        var defs = defsContainer.Defs;
        return defs.BlueprintDefDict[blueprintId];
    }

    /// <summary>
    /// Soft-currency shop. requiredValue shapes which packs are offered, and actionAfterCancel is
    /// wired to the close button.
    /// </summary>
    public static void ShowSoftCurrencyShopWindow(int requiredValue, bool canShowOffers = true, Action actionPurchaseComplete = null, Action actionAfterCancel = null)
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<SoftCurrencyShopWindow>();
        var headTextValue = LocalizedString.GetValue("Windows/RealCurrencyShopWindow/CurrencyShopWindowHead");
        var ordersPack = CreateSoftOrdersPack(requiredValue);
        var maxOrderPack = GetMaxSoftOrderPack();
        var softPromoOrderPack = OfferShopConfig.GetRandomOfferPack();
        // The random offer pack is always drawn, but it is dropped when canShowOffers is false.
        softPromoOrderPack = canShowOffers ? softPromoOrderPack : null;

        var initData =
            new SoftCurrencyShopWindow.SoftCurrencyShopWindowInit
            {
                HeadText = headTextValue,
                CloseButtonAction = actionAfterCancel,
                ButtonSelectedOrderAction = () =>
                    {
                        if (window.SelectedItem != null)
                        {
                            var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                            var currencyModule = sharedLogic.GetModule<CurrencyModule>();
                            // Soft packs are paid in hard currency. If the selected pack costs
                            // more than the hard balance, the hard shop opens for the difference
                            // and this handler stops; for example, a 50-hard pack with Hard 20
                            // requests 30.
                            if (window.SelectedItem.Item.ProductDef.PriceHard > currencyModule.Hard)
                            {
                                ShowHardCurrencyShopWindow(window.SelectedItem.Item.ProductDef.PriceHard - currencyModule.Hard, canShowOffers, window.Show, window.Show);
                                return;
                            }
                            PurchaseManager.PurchaseSoftPack(window.SelectedItem.Item.PackId);
                        }
                        // Runs after the purchase order, and also when nothing was selected; only
                        // the shortfall path returns before reaching it.
                        if (actionPurchaseComplete != null)
                        {
                            actionPurchaseComplete();
                        }
                    },
                ButtonPromotionalOrderAction = () =>
                    {
                        // A promotional order opens the offer window with the "SoftPopUp" cart tag
                        // and returns before the completion callback. A soft promo pack is checked
                        // and bought like a selected pack, and then the window is hidden.
                        if (window.PromoOrder != null)
                        {
                            ShowOfferPackWindow(window.PromoOrder.Item.PackId, null, null, "SoftPopUp");
                            return;
                        }
                        else if (window.SoftPromoOrder != null)
                        {
                            var sharedLogic = UnityDI.ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
                            var currencyModule = sharedLogic.GetModule<CurrencyModule>();
                            if (window.SoftPromoOrder.Item.ProductDef.PriceHard > currencyModule.Hard)
                            {
                                ShowHardCurrencyShopWindow(window.SoftPromoOrder.Item.ProductDef.PriceHard - currencyModule.Hard, canShowOffers, window.Show, window.Show);
                                return;
                            }
                            PurchaseManager.PurchaseSoftPack(window.SoftPromoOrder.Item.PackId);
                            window.Hide();
                        }
                        if (actionPurchaseComplete != null)
                        {
                            actionPurchaseComplete();
                        }
                    },
                ActionPurchaseComplete = actionPurchaseComplete,
                OrdersPack = ordersPack,
                MaxSoftPack = maxOrderPack,
                OfferItem = softPromoOrderPack
            };

        window.Show(initData);
    }

    /// <summary>
    /// Sorts the available soft packs in place by ascending content count and returns the last one,
    /// the biggest. Returns null when Utils.IsNullOrEmpty holds for the list.
    /// </summary>
    public static SoftShopItem GetMaxSoftOrderPack()
    {
        var maxSoftPackConfig = SoftShopConfig.Instance.RetrieveAvailablePacks();
        if (Utils.IsNullOrEmpty(maxSoftPackConfig))
        {
            return null;
        }
        maxSoftPackConfig.Sort(ShopItemCompareTo);
        return maxSoftPackConfig.Last();
    }

    /// <summary>
    /// Builds up to three soft packs for the shop. It first takes the smallest packs that cover
    /// requiredValue, then, if fewer than three qualify, fills the rest with the packs closest to
    /// the requirement. For example, with counts 100, 500, 1000 and 5000 and a requirement of 800,
    /// it takes 1000 and 5000 and adds 500 as the closest filler, returning 500, 1000, 5000.
    /// </summary>
    public static List<SoftShopItem> CreateSoftOrdersPack(int requiredValue)
    {
        List<SoftShopItem> softPacks = SoftShopConfig.Instance.RetrieveAvailablePacks();
        if (Utils.IsNullOrEmpty(softPacks))
        {
            return new List<SoftShopItem>();
        }
        softPacks.Sort(ShopItemCompareTo);

        var resulPack = new List<SoftShopItem>(3);

        foreach (var softPackConfig in softPacks)
        {
            // Because the list is sorted ascending, the first matches are the cheapest packs that
            // cover the requirement. A requirement of zero or less lets every pack qualify, so the
            // three smallest are taken.
            if (softPackConfig.ProductContent[0].Count >= requiredValue)
            {
                resulPack.Add(softPackConfig);
            }

            if (resulPack.Count >= 3)
            {
                break;
            }
        }

        if (resulPack.Count >= 3)
        {
            return resulPack;
        }

        // Removes the packs already chosen so the closeness pass cannot add one twice.
        softPacks.RemoveAll(x => resulPack.Contains(x));

        // Orders the remaining packs by distance from requiredValue. List.Sort is not stable, so
        // packs at equal distance may come out in either order.
        softPacks.Sort((x, y) =>
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }
            return Mathf.Abs(x.ProductContent[0].Count - requiredValue).CompareTo(Mathf.Abs(y.ProductContent[0].Count - requiredValue));
        });


        foreach (var softPackConfig in softPacks)
        {
            resulPack.Add(softPackConfig);

            if (resulPack.Count >= 3)
            {
                break;
            }
        }

        // Restores ascending order by count, because the filler packs were appended in closeness
        // order.
        resulPack.Sort(ShopItemCompareTo);
        return resulPack;
    }

    /// <summary>
    /// Comparer shared by the soft-pack sorts. Nulls come first, then items are ordered by the
    /// count of their first content entry, so every item needs at least one ProductContent entry.
    /// </summary>
    public static int ShopItemCompareTo(SoftShopItem x, SoftShopItem y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }
        return x.ProductContent[0].Count.CompareTo(y.ProductContent[0].Count);
    }

    /// <summary>
    /// Hard-currency shop, built like the soft shop. Its button lambdas never call
    /// actionPurchaseComplete themselves; that callback is passed to the window as
    /// ActionPurchaseComplete.
    /// </summary>
    public static void ShowHardCurrencyShopWindow(int requiredValue, bool canShowOffers = true, Action actionPurchaseComplete = null, Action actionAfterCancel = null)
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<HardCurrencyShopWindow>();
        var headTextValue = LocalizedString.GetValue("Windows/RealCurrencyShopWindow/CurrencyShopWindowHead");
        var ordersPack = CreateHardOrdersPack(requiredValue);
        var maxOrderPack = GetMaxHardOrderPack();
        var hardPromoOrderPack = OfferShopConfig.GetRandomOfferPack();
        hardPromoOrderPack = canShowOffers ? hardPromoOrderPack : null;

        var initData =
            new HardCurrencyShopWindow.HardCurrencyShopWindowInit
            {
                HeadText = headTextValue,
                CloseButtonAction = actionAfterCancel,
                ButtonSelectedOrderAction =
                        () =>
                        {
                            if (window.SelectedItem != null)
                            {
                                // A selected pack is bought directly with the "HardPopUp" cart
                                // tag; unlike soft packs, there is no balance check.
                                PurchaseManager.PurchaseHardPack(window.SelectedItem.Item.PackId, "HardPopUp");
                            }
                        },
                ButtonPromotionalOrderAction =
                        () =>
                        {
                            // A promotional order opens the offer window, while a hard promo pack
                            // is bought at once as an offer pack. Both use the "HardPopUp" tag.
                            if (window.PromoOrder != null)
                            {
                                ShowOfferPackWindow(window.PromoOrder.Item.PackId, null, null, "HardPopUp");
                            }
                            else if (window.HardPromoOrder != null)
                            {
                                PurchaseManager.PurchaseOfferPack(window.HardPromoOrder.Item.PackId, "HardPopUp");
                            }
                        },
                ActionPurchaseComplete = actionPurchaseComplete,
                OrdersPack = ordersPack,
                MaxHardPack = maxOrderPack,
                OfferItem = hardPromoOrderPack
            };

        window.Show(initData);
    }

    /// <summary>
    /// Hard-pack version of GetMaxSoftOrderPack: it sorts in place and returns the pack with the
    /// biggest count, or null when none are available.
    /// </summary>
    public static HardShopItem GetMaxHardOrderPack()
    {
        var maxHardPackConfig = HardShopConfig.Instance.RetrieveAvailablePacks();
        if (Utils.IsNullOrEmpty(maxHardPackConfig))
        {
            return null;
        }
        maxHardPackConfig.Sort(ShopItemCompareTo);
        return maxHardPackConfig.Last();
    }

    /// <summary>
    /// Same selection as CreateSoftOrdersPack, applied to hard packs. For example, counts 50, 120,
    /// 300 and 800 with a requirement of 200 give 300 and 800, then 120 (distance 80 beats 150),
    /// returned as 120, 300, 800.
    /// </summary>
    public static List<HardShopItem> CreateHardOrdersPack(int requiredValue)
    {
        List<HardShopItem> hardPacks = HardShopConfig.Instance.RetrieveAvailablePacks();
        if (Utils.IsNullOrEmpty(hardPacks))
        {
            return new List<HardShopItem>();
        }
        hardPacks.Sort(ShopItemCompareTo);


        var resulPack = new List<HardShopItem>(3);

        foreach (var hardPackConfig in hardPacks)
        {
            if (hardPackConfig.ProductContent[0].Count >= requiredValue)
            {
                resulPack.Add(hardPackConfig);
            }

            if (resulPack.Count >= 3)
            {
                break;
            }
        }

        if (resulPack.Count >= 3)
        {
            return resulPack;
        }

        hardPacks.RemoveAll(x => resulPack.Contains(x));

        hardPacks.Sort((x, y) =>
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }
            return Mathf.Abs(x.ProductContent[0].Count - requiredValue).CompareTo(Mathf.Abs(y.ProductContent[0].Count - requiredValue));
        });


        foreach (var hardPackConfig in hardPacks)
        {
            resulPack.Add(hardPackConfig);

            if (resulPack.Count >= 3)
            {
                break;
            }
        }

        resulPack.Sort(ShopItemCompareTo);
        return resulPack;
    }

    /// <summary>
    /// Hard-pack comparer with the same rules as the soft one: nulls first, then ascending count of
    /// the first content entry.
    /// </summary>
    public static int ShopItemCompareTo(HardShopItem x, HardShopItem y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }
        return x.ProductContent[0].Count.CompareTo(y.ProductContent[0].Count);
    }

    /// <summary>
    /// Premium-account shop. It has no required amount; its list comes from
    /// CreatePremiumAccountOrdersPack.
    /// </summary>
    public static void ShowPremiumAccountShopWindow(Action actionPurchaseComplete, Action actionAfterCancel = null)
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<PremiumAccountShopWindow>();
        var ordersPack = CreatePremiumAccountOrdersPack();

        var initData =
            new PremiumAccountShopWindow.PremiumAccountShopWindowInit
            {
                CloseButtonAction = actionAfterCancel,
                ButtonSelectedOrderAction =
                        () =>
                        {
                            // Only a selected item triggers a purchase, tagged "PremiumPopUp".
                            if (window.SelectedItem != null)
                            {
                                PurchaseManager.PurchasePremiumAccount(window.SelectedItem.Item.PackId, "PremiumPopUp");
                            }
                        },
                ActionPurchaseComplete = actionPurchaseComplete,
                OrdersPack = ordersPack
            };

        window.Show(initData);
    }

    /// <summary>
    /// Returns up to four premium-account packs with the smallest content counts, in ascending
    /// order. For example, counts 7, 30, 90, 180 and 365 give 7, 30, 90, 180. An empty list is
    /// returned when no packs are available.
    /// </summary>
    public static List<PremiumAccountShopItem> CreatePremiumAccountOrdersPack()
    {
        List<PremiumAccountShopItem> packs = PremiumAccountShopConfig.Instance.RetrieveAvailablePacks();
        if (Utils.IsNullOrEmpty(packs))
        {
            return new List<PremiumAccountShopItem>();
        }
        packs.Sort(ShopItemCompareTo);

        var resulPack = new List<PremiumAccountShopItem>(4);
        // Orders the packs by the absolute value of the count, which for non-negative counts gives
        // the same order as the comparer sort just before it.
        packs.Sort((x, y) =>
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }
            return Mathf.Abs(x.ProductContent[0].Count).CompareTo(Mathf.Abs(y.ProductContent[0].Count));
        });


        foreach (var packConfig in packs)
        {
            resulPack.Add(packConfig);

            if (resulPack.Count >= 4)
            {
                break;
            }
        }

        // The final sort puts the chosen packs in ascending order of count.
        resulPack.Sort(ShopItemCompareTo);
        return resulPack;
    }

    /// <summary>
    /// Premium-pack comparer: nulls first, then ascending count of the first content entry.
    /// </summary>
    public static int ShopItemCompareTo(PremiumAccountShopItem x, PremiumAccountShopItem y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }
        return x.ProductContent[0].Count.CompareTo(y.ProductContent[0].Count);
    }

    /// <summary>
    /// Offer pack window. actionAfterCancel drives both the head close button and the discard
    /// button, and cartType is passed through to the purchase, as the shops above do with
    /// "SoftPopUp" and "HardPopUp".
    /// </summary>
    public static void ShowOfferPackWindow(string packName, Action actionPurchaseComplete, Action actionAfterCancel, string cartType)
    {
        var window = SingletonBehaviour<WindowsManager>.Instance.GetWindow<OfferWindow>();
        var offerPack = OfferShopConfig.GetOfferPack(packName);
        // An unknown pack name shows nothing and never calls either callback.
        if (offerPack == null)
        {
            return;
        }
        var initData =
            new OfferWindow.OfferWindowInit
            {
                HeadCloseButtonAction = actionAfterCancel,
                DiscardButtonAction = actionAfterCancel,
                ApplyButtonAction =
                        () =>
                        {
                            if (offerPack != null)
                            {
                                // The order uses the pack's own PackId from the config rather than
                                // the name passed in.
                                PurchaseManager.PurchaseOfferPack(offerPack.PackId, cartType);
                            }
                        },
                ActionPurchaseComplete = actionPurchaseComplete,
                OrderPack = offerPack
            };

        window.Show(initData);
    }
}
