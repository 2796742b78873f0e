/*
 * Displays one offer pack. It gathers the shop product definitions whose ProductId equals the pack
 * id. The first one that is a ship becomes the ship node, and each other product becomes an icon
 * row with its count. Prices come from the IAP manager: the paid price is shown, and the normal
 * price is derived by undoing the pack's sale fraction. Buttons and Escape call the init
 * callbacks, and a successful purchase runs the completion callback and hides the window.
 */
using System;
using IAP;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DraviBex.SharedLogicBase;
using Tools;

public class OfferWindow : PurchaseWindow
{
    public Text HeadText;
    public Button BackgroundButton;
    public Button HeadCloseButton;
    public Button DiscardButton;
    public Button ApplyButton;
    
    public Text PackMainText;
    public Text SaleValue;
    public RectTransform Premium;
    public RectTransform ShipNodeContainer;
    public RectTransform OverItemsContainer;
    public Text CostReal;
    public Text CurrencyReal;
    public Text NormalCost;
    public Text NormalCurrencyReal;
    public RectTransform OverItemPrefab;
    public Sprite ExperieceSprite;
    public Sprite SoftSprite;
    public Sprite HarSprite;
    public Sprite PremiumSprite;
    public ShipNodeWidget ShipNodeWidget;

    private OfferWindowInit _Parametrs;

    public override void Show<T>(T init)
    {
        _Parametrs = init as OfferWindowInit;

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

        // Destroys the previous ship node and item rows before rebuilding, so repeated refreshes
        // don't accumulate children.
        Clear();
        BuildPack();

        InitButton(BackgroundButton, _Parametrs.HeadCloseButtonAction, false);
        InitButton(HeadCloseButton, _Parametrs.HeadCloseButtonAction, false);
        // The discard button is the only one wired with the flag set to true.
        InitButton(DiscardButton, _Parametrs.DiscardButtonAction, true);
        InitButton(ApplyButton, _Parametrs.ApplyButtonAction, false);
    }

    private void BuildPack()
    {
        var pack = _Parametrs.OrderPack;
        // Title and description are looked up by keys built from the pack id.
        HeadText.text = LocalizedString.GetValue(
            $"OfferPacks/{pack.PackId}/DisplayName");
        PackMainText.text = LocalizedString.GetValue(
            $"OfferPacks/{pack.PackId}/Description");
        // Sale is a fraction; 0.25 shows "25 %", and 0.333 floors to "33 %".
        SaleValue.text = $"{Mathf.FloorToInt(pack.Sale * 100).ToSpacedString()} %";

        var defs = UnityDI.ContainerHolder.Container.Resolve<DefinitionsContainer>();
        var shipDefs = defs.Defs.ShipDefDict;
        
        // ищем продукт с кораблем
        var products = defs.Defs.ShopProductItemDefs.FindAll(
            x => x.ProductId == pack.PackId);
        // The pack must contain a ship product; the first product whose ItemId is a ship
        // definition key becomes the showcased ship.
        var product = products.Find(x => shipDefs.ContainsKey(x.ItemId));
        var shipId = product.ItemId;

        var shipDef = shipDefs[shipId];
        Premium.gameObject.SetActive(shipDef.IsPremium);
        
        var shipNode = Instantiate(ShipNodeWidget, ShipNodeContainer);
        shipNode.ShipId = shipDef.Id;
        shipNode.Initialize();
        
        // добавляем другие продукты
        foreach (var otherProduct in products)
        {
            // Reference comparison skips only that one ship entry; every other product, including
            // further ships, gets a row.
            if (otherProduct == product)
            {
                continue;
            }
            
            var rt = Instantiate(OverItemPrefab, OverItemsContainer);
            
            // The row's text shows the product count; the branches below only change the icon,
            // except for premium.
            rt.GetComponentInChildren<Text>().text = otherProduct.Count.ToSpacedString();

            // выставляем иконку
            var icon = rt.GetComponentInChildren<Image>();

            // Item ids not matched here keep the prefab's default sprite.
            if (otherProduct.ItemId == "currency_hard")
            {
                icon.sprite = HarSprite;
            }
            else if (otherProduct.ItemId == "currency_soft")
            {
                icon.sprite = SoftSprite;
            }
            else if (otherProduct.ItemId == "experience")
            {
                icon.sprite = ExperieceSprite;
            }
            else if (otherProduct.ItemId == "premium_account")
            {
                icon.sprite = PremiumSprite;
                // Premium account counts are shown as a number of days.
                rt.GetComponentInChildren<Text>().text = otherProduct.Count.ToSpacedString() + " " + LocalizedString.GetValue("OverTexts/Days");
            }
        }
        
        var iapManager = UnityDI.ContainerHolder.Container.Resolve<IAPManager>();
        
        if (iapManager.Initialized) {
            var data = iapManager.GetProductData(pack.PackId);

            // With no price string the method returns early, leaving the cost and currency texts
            // as they were.
            if (Utils.IsNullOrEmpty(data.localizedPriceString)) {
                return;
            }
            
            string costString = data.localizedPriceString.Replace(",", ".");
            string result = Utils.RemoveNotNumericSymbols(costString);
            float resultFloat = 0;
            // A failed parse leaves 0, so the normal price also shows 0.
            float.TryParse(result, out resultFloat);
            // Undoes the discount: a price of 3 with Sale 0.25 gives 3 / 0.75 = 4. A Sale of 1 or
            // more is treated as 0, which shows the price itself and avoids dividing by zero.
            var sale = pack.Sale < 1f ? pack.Sale : 0f;
            NormalCost.text = (resultFloat / (1f - sale)).ToSpacedString();
            
            // The real cost shows the stripped string, not the parsed float.
            CostReal.text = result;

            string isoCurrencyCode = data.isoCurrencyCode;
            var currencyDict = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
            
            if (isoCurrencyCode != null && currencyDict.ContainsKey(isoCurrencyCode)) {
                NormalCurrencyReal.text = $" {currencyDict[isoCurrencyCode].UnicodeArialSymbol}";
                CurrencyReal.text = $" {currencyDict[isoCurrencyCode].UnicodeArialSymbol}";
            }
        }
    }

    public override void Clear()
    {
		// Destroy is deferred to the end of the frame, so indexing children while looping stays
		// valid.
		for (int i = 0; i < OverItemsContainer.childCount; ++i) {
			Destroy(OverItemsContainer.GetChild(i).gameObject);
		}
        
        for (int i = 0; i < ShipNodeContainer.childCount; ++i)
        {
            Destroy(ShipNodeContainer.GetChild(i).gameObject);
        }
        
        BackgroundButton.onClick.RemoveAllListeners();
        HeadCloseButton.onClick.RemoveAllListeners();
        DiscardButton.onClick.RemoveAllListeners();
        ApplyButton.onClick.RemoveAllListeners();
    }

    protected override void EscapeAction()
    {
        if (_Parametrs != null && _Parametrs.HeadCloseButtonAction != null) {
            _Parametrs.HeadCloseButtonAction();
        }

        base.EscapeAction();
    }

    protected override void PurchaseComplete(bool isComplete)
    {
        // A failed purchase keeps the window open and runs no callback.
        if (isComplete) {
            if (_Parametrs != null && _Parametrs.ActionPurchaseComplete != null) {
                _Parametrs.ActionPurchaseComplete();
            }

            Hide();
        }
    }

    public class OfferWindowInit
    {
        public Action HeadCloseButtonAction;
        public Action DiscardButtonAction;
        public Action ApplyButtonAction;
        public Action ActionPurchaseComplete;
        public OfferShopItem OrderPack;
    }
}
