/*
 * Purchase window for one ship, supplied as a BuyShipWindowInit. Premium ships show a store price
 * from the purchaser and a free slot. Other ships show soft and hard prices, with a toggle that
 * adds the next slot's hard price. Refresh rebuilds texts and listeners each time, calling Clear
 * before wiring, and it runs again when the purchaser finishes initializing. A completed purchase
 * calls the caller's callback and hides the window.
 */
using System;
using CommonProtocol;
using IAP;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BuyShipWindow : PurchaseWindow
{
    public Text HeadText;
    public Button BackgroundButton;
    public Button HeadCloseButton;
    public Button DiscardButton;
    public Button ApplyButton;

    public RectTransform Premium;
    public ShipWidget ShipWidget;

    public RectTransform ChargeableSlot;
    public RectTransform FreeSlot;
    public Toggle BuySlotToggle;
    public RectTransform SlotPriceContainer;

    public RectTransform CostContainer;
    public Text CostReal;
    public Text CurrencyReal;
    public PriceViewWidget PriceViewWidget;


    private BuyShipWindowInit _Parametrs;


    /// <summary>
    /// This is false when no init has been given.
    /// </summary>
    public bool ShouldBuySlot
    {
        get { return _Parametrs != null && _Parametrs.BuySlot; }
    }

    public class BuyShipWindowInit
    {
        public string HeadText;
        public Action CloseButtonAction;
        public Action DiscardButtonAction;
        public Action ConfirmButtonAction;
        public Action ActionPurchaseComplete;
        public ShipDef Ship;
        public bool BuySlot;
    }


    public override void Show()
    {
        // Refreshes after the fade starts, using the last init if there is one.
        base.Show();
        Refresh();
    }

    public override void Show<T>(T init)
    {
        _Parametrs = init as BuyShipWindowInit;

        if (_Parametrs == null)
        {
            return;
        }

        // Refresh runs here and again inside base.Show, because that calls the overridden
        // parameterless Show.
        Refresh();

        base.Show(init);
    }

    public override void Refresh()
    {
        // base.Refresh subscribes to the purchaser first, so the store prices can be read below.
        base.Refresh();

        if (_Parametrs == null)
        {
            return;
        }

        ShipDef def = _Parametrs.Ship;
        if (def == null)
        {
            return;
        }

        // HeadText is used as the key of a LocalizedString.
        LocalizedString headText = new LocalizedString(_Parametrs.HeadText);
        HeadText.text = headText.Value;

        bool isPremium = def.IsPremium;
        Premium.gameObject.SetActive(isPremium);
        ChargeableSlot.gameObject.SetActive(!isPremium);
        FreeSlot.gameObject.SetActive(isPremium);

        ISharedLogic sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
        ShipModule shipModule = sharedLogic.GetModule<ShipModule>();
        SlotPriceContainer.GetComponentInChildren<Text>().text = shipModule.NextSlotPrice.ToString();

        ShipWidget.Refresh(def);
        CalculateCost();

        // Clear removes listeners from earlier Refreshes before they are added again, and it
        // re-activates the slot price container.
        Clear();


        if (!isPremium)
        {
            // InitToggle sets isOn before adding EnableSlot, so restoring the stored choice does
            // not trigger a recalculation.
            InitToggle(BuySlotToggle, _Parametrs.BuySlot, EnableSlot);
            SlotPriceContainer.gameObject.SetActive(_Parametrs.BuySlot);
        }

        InitButton(BackgroundButton, _Parametrs.CloseButtonAction, false, true);
        InitButton(HeadCloseButton, _Parametrs.CloseButtonAction, false, true);
        InitButton(DiscardButton, _Parametrs.DiscardButtonAction, true, true);
        // Apply is not wired to Hide, so the window stays open after confirming. PurchaseComplete
        // hides it on success.
        InitButton(ApplyButton, _Parametrs.ConfirmButtonAction, false, false);
    }

    public override void Clear()
    {
        BuySlotToggle.onValueChanged.RemoveAllListeners();
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        DiscardButton.onClick.RemoveAllListeners();
        ApplyButton.onClick.RemoveAllListeners();

        SlotPriceContainer.gameObject.SetActive(true);
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.CloseButtonAction != null)
        {
            _Parametrs.CloseButtonAction();
        }

        base.EscapeAction();
    }

    /// <summary>
    /// Sets the slot choice from code. It updates the price and the slot display but not the
    /// toggle's own state.
    /// </summary>
    public void BuySlot(bool isBuySlot)
    {
        if (_Parametrs == null)
        {
            return;
        }

        _Parametrs.BuySlot = isBuySlot;
        EnableSlot(_Parametrs.BuySlot);
    }

    /// <summary>
    /// Requires _Parametrs to be set. It is called by the toggle and by BuySlot.
    /// </summary>
    private void EnableSlot(bool enable)
    {
        SlotPriceContainer.gameObject.SetActive(enable);
        _Parametrs.BuySlot = enable;
        CalculateCost();
    }

    private void CalculateCost()
    {
        // The store price is shown only for premium ships, and the currency widget only for the
        // others.
        CostContainer.gameObject.SetActive(_Parametrs.Ship.IsPremium);
        PriceViewWidget.gameObject.SetActive(!_Parametrs.Ship.IsPremium);

        if (_Parametrs.Ship.IsPremium)
        {
            // Until the purchaser is initialized the store texts keep their earlier values. The
            // refresh that follows initialization fills them.
            if (_Purchaser.Initialized)
            {
                ProductMetadata productData = _Purchaser.GetProductData(_Parametrs.Ship.Id);

                // Non-numeric symbols are stripped from the store's localized price. A currency
                // symbol is appended only when its ISO code is found in the definitions.
                CostReal.text = Utils.TrimNotNumericSymbols(productData.localizedPriceString);

                string isoCurrencyCode = productData.isoCurrencyCode;
                var data = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                if (isoCurrencyCode != null && data.ContainsKey(isoCurrencyCode))
                {
                    CurrencyReal.text = " " + data[isoCurrencyCode].UnicodeArialSymbol;
                }
            }
        }
        else
        {
            ISharedLogic sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
            ShipModule shipModule = sharedLogic.GetModule<ShipModule>();

            PriceViewWidget.Soft = _Parametrs.Ship.PriceSoft;
            // When the slot is bought, the hard price includes the next slot's price, for example
            // 100 + 30 = 130.
            PriceViewWidget.Hard = _Parametrs.Ship.PriceHard + (_Parametrs.BuySlot ? shipModule.NextSlotPrice : 0);
            PriceViewWidget.Refresh();
        }
    }

    protected override void PurchaseComplete(bool isComplete)
    {
        // A failed purchase leaves the window open.
        if (isComplete)
        {
            if (_Parametrs != null && _Parametrs.ActionPurchaseComplete != null)
            {
                _Parametrs.ActionPurchaseComplete();
            }

            Hide();
        }
    }
}
