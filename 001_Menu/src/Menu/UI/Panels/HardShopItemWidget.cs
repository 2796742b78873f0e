/*
 * Shows one hard currency pack: its store price and currency symbol, preview sprite, full, base
 * and bonus amounts, a tag and a selection frame. Clicks go through OnClick to the owning content
 * view, which sets Selected and calls RefreshSelection. Item must be assigned before Refresh,
 * since Refresh reads it throughout.
 */
using System;
using IAP;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using Button = UnityEngine.UI.Button;

namespace Menu.UI.Panels
{
    public class HardShopItemWidget : MonoBehaviour
    {
        public Image Preview;
        public Text Price;
        public Text Currency;
        public Text FullValue;
        public Text BaseValue;
        public Text BonusValue;
        public RectTransform TagHost;
        public RectTransform SelectionFrame;

        public HardShopItem Item { get; set; }
        public bool Selected { get; set; }

        public event Action<HardShopItemWidget> OnClick;

        void Start()
        {
            // The widget passes itself so the list can match the selection by reference.
            GetComponent<Button>().onClick.AddListener(() => {
                if (OnClick != null) {
                    OnClick(this);
                }
            });
        }

        public void Refresh()
        {
            IAPManager iAPManager = ContainerHolder.Container.Resolve<IAPManager>();
            // Before IAP is initialized, the price and currency texts are left as they are.
            if (iAPManager.Initialized) {
                var metadata = iAPManager.GetProductData(Item.PackId);
                Price.text = Utils.TrimNotNumericSymbols(metadata.localizedPriceString);
                string code = metadata.isoCurrencyCode;
                var currencyCodeDefs = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                if (code != null && currencyCodeDefs.ContainsKey(code) && Currency != null) {
                    Currency.text = " " + currencyCodeDefs[code].UnicodeArialSymbol;
                }
            }

            // Only the first product content entry supplies the pack amount.
            var shopProductItemDef = Item.ProductContent[0];

            int fullValue = shopProductItemDef.Count;
            int baseValue = Item.BaseItemPrice;
            // For example, a count of 1200 against a base of 1000 gives a bonus of 200, shown
            // after " + ". A zero or negative bonus leaves the text empty.
            int bonusValue = fullValue - baseValue;
            
            Preview.sprite = Caches.HardShopPreviews.Get(Item.PreviewIndex);
            
            if (FullValue != null) {
                FullValue.text = fullValue.ToSpacedString();
            }

            BaseValue.text = baseValue.ToSpacedString();
            BonusValue.text = bonusValue > 0 ? " + " + bonusValue.ToSpacedString() : string.Empty;
            
            EnableTag(Item.Tag);

            RefreshSelection();
        }

        public void RefreshSelection()
        {
            SelectionFrame.gameObject.SetActive(Selected);
        }

        private void EnableTag(string tag)
        {
            for (int i = 0; i < TagHost.childCount; i++) {
                var child = TagHost.GetChild(i);
                // Only children whose name equals the tag stay active; a null or unmatched tag
                // hides all of them.
                child.gameObject.SetActive(child.name == tag);
            }
        }
    }
}
