/*
 * Sells soft-currency packs: up to three regular packs that the player can select, plus one
 * promotional slot. Refresh destroys the old widgets in both containers and rebuilds the regular
 * packs from the init data or the shop config. It then fills the promotional slot with a store
 * offer, or, if there is none, with the largest soft pack, which is priced in hard currency.
 * Selecting a regular pack shows its hard price, while a click on the promotional widget runs the
 * promotional callback directly. A successful purchase runs the completion callback and hides the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Menu.Config;
using Menu.UI.Panels;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно магазина софт-валюты
/// </summary>
public class SoftCurrencyShopWindow : PurchaseWindow
{
    /// <summary>
    /// With five regular packs available, only the first three are built.
    /// </summary>
    public const int MaxOrderCount = 3;

    #region UI

    public Text HeadText;

    public Button BackgroundButton;

    public Button HeadCloseButton;

    public Button BuySelectdOrder;

    public Button BuyOfferOdrder;

    public RectTransform SelectdOrderCostContainer;

    public RectTransform OfferOdrderCostContainer;

    public Text OfferOrderCost;

    public Text OfferOrderCostCurrency;

    public RectTransform OrderContainer;

    public RectTransform OfferOrderContainer;

    public SoftShopItemWidget SoftShopItem;

    public OfferShopItemWidget OfferShopItem;

    #endregion // UI

    private SoftCurrencyShopWindowInit _Parametrs;

    /// <summary>
    /// Holds only the regular pack widgets; the promotional widget is kept apart, so selection and
    /// RefreshItems never touch it.
    /// </summary>
    private readonly List<SoftShopItemWidget> _ActiveWidgets = new List<SoftShopItemWidget>();

    public float ItemHeight = 420f;

    public SoftShopItemWidget SelectedItem
    {
        get;
        private set;
    }

    public SoftShopItemWidget SoftPromoOrder
    {
        get;
        private set;
    }

    public OfferShopItemWidget PromoOrder
    {
        get;
        private set;
    }

    public override void Show<T>(T init)
    {
        _Parametrs = init as SoftCurrencyShopWindowInit;
        if (_Parametrs == null)
        {
            return;
        }

        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        base.Refresh();

        if (_Parametrs == null)
        {
            return;
        }

        // The header is set before Clear, because Clear only removes widgets and listeners.
        this.HeadText.text = _Parametrs.HeadText;

        Clear();
        this.RebuildItems();

        this.InitButton(BackgroundButton, _Parametrs.CloseButtonAction);
        this.InitButton(HeadCloseButton, _Parametrs.CloseButtonAction);
        this.InitButton(BuySelectdOrder, _Parametrs.ButtonSelectedOrderAction);
        // The promotional buy button is set up with two false arguments, unlike the selected-order
        // button.
        this.InitButton(BuyOfferOdrder, _Parametrs.ButtonPromotionalOrderAction, false, false);
    }

    public override void Clear()
    {
        this.ClearItems();

        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        this.BuySelectdOrder.onClick.RemoveAllListeners();
        this.BuyOfferOdrder.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null)
        {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }

    #region Orders

    private void RebuildItems(bool force = false)
    {
        _ActiveWidgets.Clear();

        var orders = _Parametrs.OrdersPack;
        // An empty pack list from the caller falls back to the config's available packs, just as a
        // null list does.
        if (orders.IsNullOrEmpty())
        {
            orders = Tools.SingletonScriptableObject<SoftShopConfig>.Instance.RetrieveAvailablePacks();
        }
        if (orders == null)
        {
            return;
        }

        for (var i = 0; i < Mathf.Min(orders.Count, MaxOrderCount); i++)
        {
            var item = Instantiate(this.SoftShopItem, this.OrderContainer);
            ((RectTransform)item.gameObject.transform).sizeDelta = new Vector2(100f, this.ItemHeight);
            item.Item = orders[i];
            item.OnClick += this.OnShopItemClick;
            _ActiveWidgets.Add(item);
        }

        // Both offer price texts are blanked first, so an offer without purchaser data, or without
        // a known currency code, shows no stale price.
        this.OfferOrderCost.text = string.Empty;
        this.OfferOrderCostCurrency.text = string.Empty;
        // The hard-price container is visible only when there is no store offer, which is the case
        // where the soft pack fallback writes its hard price there.
        this.OfferOdrderCostContainer.gameObject.SetActive(_Parametrs.OfferItem == null);
        if (_Parametrs.OfferItem != null)
        {
            // A store offer takes the promotional slot and shows its store price through
            // RefreshButton.
            this.PromoOrder = Instantiate(this.OfferShopItem, this.OfferOrderContainer);
            ((RectTransform)this.PromoOrder.gameObject.transform).sizeDelta = new Vector2(100f, this.ItemHeight);
            this.PromoOrder.Item = _Parametrs.OfferItem;
            this.PromoOrder.Refresh();
            this.PromoOrder.OnClick += this.PromoItemClick;
            this.RefreshButton(this.OfferOrderCost, this.OfferOrderCostCurrency, PromoOrder.Item.PackId);
        }
        else if (_Parametrs.MaxSoftPack != null)
        {
            // The fallback soft pack is a regular pack widget placed in the offer container, with
            // its hard price shown as spaced digits.
            this.SoftPromoOrder = Instantiate(this.SoftShopItem, this.OfferOrderContainer);
            ((RectTransform)this.SoftPromoOrder.gameObject.transform).sizeDelta = new Vector2(100f, this.ItemHeight);
            this.SoftPromoOrder.Item = _Parametrs.MaxSoftPack;
            // The widget is refreshed here because it is not in _ActiveWidgets, and RefreshItems
            // would skip it.
            this.SoftPromoOrder.Refresh();
            // Both kinds of promotional widget use PromoItemClick, so clicking one starts the
            // promotional purchase rather than selecting it.
            this.SoftPromoOrder.OnClick += this.PromoItemClick;
            var text = this.OfferOdrderCostContainer.gameObject.GetComponentInChildren<Text>();
            text.text = SoftPromoOrder.Item.ProductDef.PriceHard.ToSpacedString();
        }

        // Selecting needs at least one regular pack: with none, the selection is cleared and the
        // price is left blank.
        this.SetSelectedItem(_ActiveWidgets.FirstOrDefault());

        this.RefreshItems();
    }

    private void ClearItems()
    {
        for (var i = 0; i < this.OrderContainer.childCount; i++)
        {
            Destroy(this.OrderContainer.GetChild(i).gameObject);
        }
        // The offer container is emptied too, so the previous promotional widget does not stay
        // next to the new one.
        for (var i = 0; i < this.OfferOrderContainer.childCount; i++)
        {
            Destroy(this.OfferOrderContainer.GetChild(i).gameObject);
        }
    }

    public void RefreshItems()
    {
        _ActiveWidgets.ForEach(a => a.Refresh());
    }

    public void SetSelectedItem(SoftShopItemWidget item)
    {
        this.SelectedItem = item;

        _ActiveWidgets.ForEach(a =>
        {
            a.Selected = a == item;
            a.RefreshSelection();
        });

        var text = this.SelectdOrderCostContainer.gameObject.GetComponentInChildren<Text>();
        // The selected pack's hard price is shown with spaced digits, and a null selection blanks
        // the text.
        text.text = item != null ? item.Item.ProductDef.PriceHard.ToSpacedString() : string.Empty;
    }

    private void OnShopItemClick(SoftShopItemWidget item)
    {
        this.SetSelectedItem(item);
    }

    private void PromoItemClick(object x)
    {
        // The clicked widget is ignored: the promotional callback decides what to buy.
        if (this._Parametrs.ButtonPromotionalOrderAction != null)
        {
            this._Parametrs.ButtonPromotionalOrderAction();
        }
    }

    private void RefreshButton(Text costText, Text OrderCurrencyText, string packId)
    {
        // Until the purchaser is initialized, the offer price texts stay blank, as RebuildItems
        // left them.
        if (_Purchaser.Initialized)
        {
            var productData = _Purchaser.GetProductData(packId);
            costText.text = productData.localizedPriceString.TrimNotNumericSymbols();
            var currency = productData.isoCurrencyCode;
            var currencyDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
            if (currency != null && currency != null && currencyDict.ContainsKey(currency))
            {
                OrderCurrencyText.text = " " + currencyDict[currency].UnicodeArialSymbol;
            }
        }
    }
    #endregion // Orders

    protected override void PurchaseComplete(bool isComplete)
    {
        // On failure the window stays open and the completion callback is not run.
        if (isComplete)
        {
            if (_Parametrs != null && _Parametrs.ActionPurchaseComplete != null)
            {
                _Parametrs.ActionPurchaseComplete();
            }
            Hide();
        }
    }

    public class SoftCurrencyShopWindowInit
    {
        public string HeadText;

        public Action CloseButtonAction;

        public Action ButtonSelectedOrderAction;

        public Action ButtonPromotionalOrderAction;

        public Action ActionPurchaseComplete;

        public List<SoftShopItem> OrdersPack;

        public SoftShopItem MaxSoftPack;

        public OfferShopItem OfferItem;
    }
}
