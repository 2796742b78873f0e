/*
 * Lists up to four premium packs as selectable widgets, shows the store price of the selected
 * pack, and closes itself when a purchase succeeds. Refresh destroys the old widgets, rebuilds
 * them from the init data or, if that has none, from the shop config, and then selects the first
 * widget. Each widget's click goes back to SetSelectedItem, which marks one widget as selected and
 * reads the price and currency from the purchaser when it is initialized. PurchaseComplete runs
 * the caller's callback only on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Menu.Config;
using Menu.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно премиум магазина
/// </summary>
public class PremiumAccountShopWindow : PurchaseWindow
{
    /// <summary>
    /// Caps the number of pack widgets: with six packs available, only the first four are built.
    /// </summary>
    public const int MaxOrderCount = 4;

    #region UI

    public Button BackgroundButton;

    public Button HeadCloseButton;

    public Button BuySelectdOrder;

    public Text SelectdOrderCost;

    public Text SelectdOrderCurrency;

    public RectTransform OrderContainer;

    public PremiumAccountShopItemWidget PremiumAccountShopItem;

    #endregion // UI

    private PremiumAccountShopWindowInit _Parametrs;

    /// <summary>
    /// Holds the widgets built by the current rebuild, which are the set that selection and refresh
    /// work on.
    /// </summary>
    private readonly List<PremiumAccountShopItemWidget> _ActiveWidgets = new List<PremiumAccountShopItemWidget>();

    /// <summary>
    /// Sets the height of each pack widget; the width is fixed at 100.
    /// </summary>
    public float ItemHeight = 420f;

    public PremiumAccountShopItemWidget SelectedItem
    {
        get;
        private set;
    }

    public PremiumAccountShopItemWidget PromoOrder
    {
        get;
        private set;
    }

    public override void Show<T>(T init)
    {
        _Parametrs = init as PremiumAccountShopWindowInit;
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

        // Clear runs before the rebuild so the old widgets are destroyed and their button
        // listeners removed before new ones are added.
        Clear();
        this.RebuildItems();

        this.InitButton(BackgroundButton, _Parametrs.CloseButtonAction);
        this.InitButton(HeadCloseButton, _Parametrs.CloseButtonAction);
        this.InitButton(BuySelectdOrder, _Parametrs.ButtonSelectedOrderAction, false, false);
    }

    public override void Clear()
    {
        this.ClearItems();

        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        this.BuySelectdOrder.onClick.RemoveAllListeners();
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
        // The list is emptied here rather than in ClearItems, because the widgets it held are the
        // ones Clear has just destroyed.
        _ActiveWidgets.Clear();

        var orders = _Parametrs.OrdersPack;
        if (orders.IsNullOrEmpty())
        {
            // An empty list from the caller is treated like null, so the config's available packs
            // are shown.
            orders = Tools.SingletonScriptableObject<PremiumAccountShopConfig>.Instance.RetrieveAvailablePacks();
        }
        if (orders == null)
        {
            return;
        }

        for (var i = 0; i < Mathf.Min(orders.Count, MaxOrderCount); i++)
        {
            // Each widget is a copy of the template placed under OrderContainer, and its click
            // handler makes it the selection.
            var item = Instantiate(this.PremiumAccountShopItem, this.OrderContainer);
            ((RectTransform)item.gameObject.transform).sizeDelta = new Vector2(100f, this.ItemHeight);
            item.Item = orders[i];
            item.OnClick += this.OnShopItemClick;
            _ActiveWidgets.Add(item);
        }

        // The first pack starts out selected.
        this.SetSelectedItem(_ActiveWidgets.FirstOrDefault());

        this.RefreshItems();
    }

    private void ClearItems()
    {
        for (var i = 0; i < this.OrderContainer.childCount; i++)
        {
            // Unity defers Destroy to the end of the frame, so childCount stays the same while
            // this loop runs.
            Destroy(this.OrderContainer.GetChild(i).gameObject);
        }
    }

    public void RefreshItems()
    {
        _ActiveWidgets.ForEach(a => a.Refresh());
    }

    public void SetSelectedItem(PremiumAccountShopItemWidget item)
    {
        this.SelectedItem = item;

        _ActiveWidgets.ForEach(a =>
        {
            // Exactly one widget, the one passed in, ends up selected, and every widget redraws
            // its selection state.
            a.Selected = a == item;
            a.RefreshSelection();
        });

        if (_Purchaser.Initialized)
        {
            var productData= _Purchaser.GetProductData(SelectedItem.Item.PackId);
            // The store's localized price loses its non-digit symbols, and the currency is shown
            // in a separate text as a symbol from the definitions.
            SelectdOrderCost.text = productData.localizedPriceString.TrimNotNumericSymbols();
            var currency = productData.isoCurrencyCode;
            var currencyDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
            // An unknown or missing currency code leaves the currency text unchanged.
            if (currency != null && currencyDict.ContainsKey(currency))
            {
                SelectdOrderCurrency.text = " " + currencyDict[currency].UnicodeArialSymbol;
            }
        }
    }

    private void OnShopItemClick(PremiumAccountShopItemWidget item)
    {
        this.SetSelectedItem(item);
    }

    #endregion // Orders

    protected override void PurchaseComplete(bool isComplete)
    {
        // A failed purchase leaves the window open so the player can try again.
        if (isComplete)
        {
            if (this._Parametrs != null && this._Parametrs.ActionPurchaseComplete != null)
            {
                this._Parametrs.ActionPurchaseComplete.Invoke();
            }
            this.Hide();
        }
    }

    public class PremiumAccountShopWindowInit
    {
        public Action CloseButtonAction;

        public Action ButtonSelectedOrderAction;

        public Action ActionPurchaseComplete;

        public List<PremiumAccountShopItem> OrdersPack;
    }
}
