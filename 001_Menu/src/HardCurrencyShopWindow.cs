/*
 * Hard-currency shop. Refresh clears and rebuilds up to MaxOrderCount pack widgets from the init
 * list, falling back to the config's available packs. It fills one promo slot, preferring the
 * offer item over the max hard pack, and selects the first pack. Prices and currency symbols come
 * from the purchaser of the PurchaseWindow base, looked up by pack id. Clicks on packs change the
 * selection. Clicks on the promo slot and the buy buttons run init callbacks. A successful
 * purchase runs the completion callback and hides the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using Menu.Config;
using Menu.UI.Panels;
using UnityEngine;
using UnityEngine.UI;
using DraviBex.SharedLogic.Modules;
using Tools;

public class HardCurrencyShopWindow : PurchaseWindow
{
    /// <summary>
    /// Upper bound on regular pack widgets: five packs show three, two packs show two.
    /// </summary>
    public const int MaxOrderCount = 3;
    public Text HeadText;
    public Button BackgroundButton;
    public Button HeadCloseButton;
    public Button BuySelectdOrder;
    public Button BuyOfferOdrder;
    public Text SelectdOrderCost;
    public Text SelectdOrderCurrency;
    public Text OfferOrderCost;
    public Text OfferOrderCostCurrency;
    public RectTransform OrderContainer;
	public RectTransform OfferOrderContainer;
	public HardShopItemWidget HardShopItem;
    public OfferShopItemWidget OfferShopItem;
    public float ItemHeight = 420f;
    /// <summary>
    /// Regular pack widgets built by the last rebuild; the promo widget is kept out of this list.
    /// </summary>
    private List<HardShopItemWidget> _ActiveWidgets = new List<HardShopItemWidget>();
    private HardCurrencyShopWindowInit _Parametrs;

    public HardShopItemWidget SelectedItem { get; private set; }
    public HardShopItemWidget HardPromoOrder { get; private set; }
    public OfferShopItemWidget PromoOrder { get; private set; }

    public override void Show<T>(T init)
    {
        _Parametrs = init as HardCurrencyShopWindowInit;

        if (_Parametrs == null) {
            return;
        }

        Refresh();
        base.Show(init);
    }

    public override void Refresh()
    {
        // The base refresh runs even when no parameters were given.
        base.Refresh();

        if (_Parametrs == null) {
            return;
        }

        HeadText.text = _Parametrs.HeadText;
        // Old widgets and listeners are removed first, so a repeated Refresh neither duplicates
        // items nor stacks handlers.
        Clear();
        RebuildItems();

        InitButton(BackgroundButton, _Parametrs.CloseButtonAction, false);
        InitButton(HeadCloseButton, _Parametrs.CloseButtonAction, false);
        InitButton(BuySelectdOrder, _Parametrs.ButtonSelectedOrderAction, false, false);
        InitButton(BuyOfferOdrder, _Parametrs.ButtonPromotionalOrderAction, false, false);
    }

    public override void Clear()
    {
        ClearItems();
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        BuySelectdOrder.onClick.RemoveAllListeners();
        BuyOfferOdrder.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null) {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }

    private void RebuildItems(bool force = false)
    {
        // Only the list references are dropped here; the widget objects are destroyed by
        // ClearItems, which Clear calls.
        _ActiveWidgets.Clear();

        var orders = _Parametrs.OrdersPack;

        // A null or empty init list falls back to the configured packs; if that is also null, no
        // packs or promo are built.
        if (Utils.IsNullOrEmpty(orders)) {
            orders = SingletonScriptableObject<HardShopConfig>.Instance
                .RetrieveAvailablePacks();
        }

        if (orders == null) {
            return;
        }

        for (var i = 0; i < Mathf.Min(orders.Count, MaxOrderCount); i++) {
            var newItem = Instantiate(HardShopItem, OrderContainer);
            // Every spawned widget gets the same size: width 100 and height ItemHeight.
            newItem.gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, ItemHeight);
            newItem.Item = orders[i];
            newItem.OnClick += OnShopItemClick;
            _ActiveWidgets.Add(newItem);
        }

        // The offer item wins when both are set. With neither, the promo slot stays empty and its
        // price texts keep their previous content.
        if (_Parametrs.OfferItem != null) {
            PromoOrder = Instantiate(OfferShopItem, OfferOrderContainer);
            PromoOrder.gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, ItemHeight);
            PromoOrder.Item = _Parametrs.OfferItem;
            PromoOrder.Refresh();
            PromoOrder.OnClick += PromoItemClick;
            // The promo price fills the offer buy button labels, separate from the selected-pack
            // labels.
            RefreshButton(OfferOrderCost, OfferOrderCostCurrency, PromoOrder.Item.PackId);
        } else if (_Parametrs.MaxHardPack != null) {
            HardPromoOrder = Instantiate(HardShopItem, OfferOrderContainer);
            HardPromoOrder.gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, ItemHeight);
            HardPromoOrder.Item = _Parametrs.MaxHardPack;
            HardPromoOrder.Refresh();
            HardPromoOrder.OnClick += PromoItemClick;
			RefreshButton(OfferOrderCost, OfferOrderCostCurrency, HardPromoOrder.Item.PackId);
        }

        // With no packs nothing is selected and no price is looked up.
        SetSelectedItem(_ActiveWidgets.FirstOrDefault());
		// Each regular widget redraws after its Item and selection were assigned.
		RefreshItems();
    }

    private void ClearItems()
    {
		// Unity's Destroy takes effect at the end of the frame, so childCount and GetChild indices
		// stay stable while this loop runs.
		for (int i = 0; i < OrderContainer.childCount; ++i)
		{
			Destroy(OrderContainer.GetChild(i).gameObject);
		}

		for (int i = 0; i < OfferOrderContainer.childCount; ++i)
		{
			Destroy(OfferOrderContainer.GetChild(i).gameObject);
		}
    }

    public void RefreshItems()
    {
        _ActiveWidgets.ForEach((a) => {
            a.Refresh();
        });
    }

    /// <summary>
    /// Marks only the matching widget as selected. Null deselects all of them and leaves the
    /// selected-price labels unchanged.
    /// </summary>
    public void SetSelectedItem(HardShopItemWidget item)
    {
        SelectedItem = item;
        _ActiveWidgets.ForEach((a) => {
            a.Selected = (a == item);
            a.RefreshSelection();
        });
        if (SelectedItem != null) {
            RefreshButton(SelectdOrderCost, SelectdOrderCurrency, SelectedItem.Item.PackId);
        }
    }

	/// <summary>
	/// Does nothing until the purchaser is initialized. The price is shown with non-numeric symbols
	/// trimmed, and the currency label is set only when the ISO code is known to the currency
	/// definitions.
	/// </summary>
	private void RefreshButton(Text costText, Text OrderCurrencyText, string packId)
	{
        if (_Purchaser.Initialized) {
            var data = _Purchaser.GetProductData(packId);
            costText.text = Utils.TrimNotNumericSymbols(data.localizedPriceString);
            string isoCurrencyCode = data.isoCurrencyCode;
            var currencyDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;

            if (isoCurrencyCode != null && currencyDict.ContainsKey(isoCurrencyCode)) {
                OrderCurrencyText.text = string.Format(" {0}", currencyDict[isoCurrencyCode].UnicodeArialSymbol);
            }
        }
	}

    private void OnShopItemClick(HardShopItemWidget item)
    {
        SetSelectedItem(item);
    }

    /// <summary>
    /// The clicked object is ignored; any promo click forwards to the promotional order action.
    /// </summary>
    private void PromoItemClick(object x)
    {
        if (_Parametrs.ButtonPromotionalOrderAction != null) {
            _Parametrs.ButtonPromotionalOrderAction();
        }
    }

    protected override void PurchaseComplete(bool isComplete)
    {
        // A failed purchase leaves the window open and runs no callback.
        if (isComplete) {
            if (_Parametrs != null && _Parametrs.ActionPurchaseComplete != null) {
                _Parametrs.ActionPurchaseComplete();
            }

            Hide();
        }
    }

    public class HardCurrencyShopWindowInit
    {
        public string HeadText;
        public Action CloseButtonAction;
        public Action ButtonSelectedOrderAction;
        public Action ButtonPromotionalOrderAction;
        public Action ActionPurchaseComplete;
        public List<HardShopItem> OrdersPack;
        public HardShopItem MaxHardPack;
        public OfferShopItem OfferItem;
    }
}
