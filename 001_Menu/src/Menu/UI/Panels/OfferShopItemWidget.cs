/*
 * Fills one offer-pack card in the shop. Refresh takes the pack id from Item and looks up the
 * localized title. It then gathers every product row for that pack from the definitions, routes
 * the single ship row to the ship texts and sends currency and experience rows to their own
 * counters. After that it asks the IAP manager for the store price. Item must be assigned before
 * Refresh, and the click listener is added in Start and forwarded through OnClick.
 */
using System;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class OfferShopItemWidget : MonoBehaviour
    {
        /// <summary>
        ///     Container for deco and preview image.
        /// </summary>
        public Image Preview;

        public Text HeadText;

        public Text GoldText;
        public Text SoftText;        
        public Text ExpText;
        public Text ShipTypeText;
        public Text ShipTierText;
        public Text ShipNameText;

        public Text Price;
        public Text Currency;
        public Text FullValue;
        public RectTransform TagHost;
        public RectTransform SelectionFrame;

        public event Action<OfferShopItemWidget> OnClick;

        public OfferShopItem Item { get; set; }
        public bool Selected { get; set; }

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (OnClick != null) OnClick(this);
            });
        }

        public void Refresh()
        {
            // The localization key is built as "OfferPacks/<PackId>/DisplayName".
            HeadText.text = LocalizedString.GetValue("OfferPacks/" + Item.PackId + "/DisplayName");
            var definitionsContainer = ContainerHolder.Container.Resolve<DefinitionsContainer>();
            var shipDefs = definitionsContainer.Defs.ShipDefDict;
            // Every ShopProductItemDef whose ProductId equals the pack id belongs to this offer.
            var fullPack = definitionsContainer.Defs.ShopProductItemDefs.FindAll(x => x.ProductId == Item.PackId);
            // The first row whose ItemId is a ship definition key counts as the ship. If none
            // matches, this is null, and every row then takes the currency branch below.
            var shipInPack = fullPack.Find(x => shipDefs.ContainsKey(x.ItemId));

            Preview.sprite = Caches.OfferShopPreviews.Get(Item.PreviewIndex);
            // The experience block is hidden by default and shown only when the pack has an
            // "experience" row. Gold and soft texts are left untouched when their rows are absent.
            ExpText.transform.parent.gameObject.SetActive(false);
            foreach (var product in fullPack)
            {
                if (product != shipInPack)
                {
                    if (product.ItemId == "currency_hard")
                    {
                        GoldText.text = Utils.ToSpacedString(product.Count);
                    }
                    else if (product.ItemId == "currency_soft")
                    {
                        SoftText.text = Utils.ToSpacedString(product.Count);
                    }
                    else
                    if (product.ItemId == "experience")
                    {
                        ExpText.transform.parent.gameObject.SetActive(true);
                        ExpText.text = Utils.ToSpacedString(product.Count);
                    }
                }
                else
                {
                    var shipDef = shipDefs[product.ItemId];
                    ShipTypeText.text = LocalizedString.GetValue("ShipClasses/" + shipDef.ShipType);
                    // Tier is stored zero-based and shown one-based, so Tier 0 displays as "Tier
                    // 1".
                    ShipTierText.text = "Tier " + (shipDef.Tier + 1);
                    ShipNameText.text = LocalizedString.GetValue("Ships/" + shipDef.Id);
                }
            }

            var iapManager = ContainerHolder.Container.Resolve<IAP.IAPManager>();
            // Price and currency are filled only once the IAP manager has finished initializing.
            // Before that, the texts keep whatever they held.
            if (iapManager.Initialized)
            {
                var productData = iapManager.GetProductData(Item.PackId);
                Price.text = productData.localizedPriceString.TrimNotNumericSymbols();
                var isoCurrencyCode = productData.isoCurrencyCode;
                var currencyCodes = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                // A currency symbol is written only when the store's ISO code is known in
                // CurrencyCodeDefDict and a Currency text is assigned.
                if (isoCurrencyCode != null && currencyCodes.ContainsKey(isoCurrencyCode))
                {
                    if(Currency != null)
                        Currency.text = " " + currencyCodes[isoCurrencyCode].UnicodeArialSymbol;
                }
            }
        }

        public void RefreshSelection()
        {
            SelectionFrame.gameObject.SetActive(Selected);
        }

        private void EnableTag(string tag)
        {
            // Turns on the TagHost child whose name equals tag and hides all others. A null or
            // unmatched tag hides every child.
            for (var i = 0; i < TagHost.childCount; i++)
            {
                var child = TagHost.GetChild(i);
                child.gameObject.SetActive(child.name == tag);
            }
        }
    }
}
