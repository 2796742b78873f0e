/*
 * Shows one premium-account pack card. Refresh takes the store price and currency symbol from the
 * IAP manager when it is ready. It then sets the preview image and the full value from the pack's
 * first content entry, and shows the tag and selection frame. Item must be set first, and clicks
 * are forwarded through OnClick.
 */
using System;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class PremiumAccountShopItemWidget : MonoBehaviour
    {
        /// <summary>
        ///     Container for deco and preview image.
        /// </summary>
        public Image Preview;
        public Text Price;
        public Text Currency;
        public Text FullValue;
        public RectTransform TagHost;
        public RectTransform SelectionFrame;

        public event Action<PremiumAccountShopItemWidget> OnClick;

        public PremiumAccountShopItem Item { get; set; }
        public bool Selected { get; set; }

        void Start()
        {
	        var button = GetComponent<Button>();
			button.onClick.AddListener(() =>
            {
                if (OnClick != null) OnClick(this);
            });
        }

        public void Refresh()
        {
			// asking for currency code
	        var iapManager = ContainerHolder.Container.Resolve<IAP.IAPManager>();
	        // Until the IAP manager has initialized, the price and currency texts keep their
	        // previous values.
	        if (iapManager.Initialized)
	        {
		        var productData = iapManager.GetProductData(Item.PackId);
		        Price.text = productData.localizedPriceString.TrimNotNumericSymbols();
		        var isoCurrencyCode = productData.isoCurrencyCode;
		        var currencyCodes = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
		        if (isoCurrencyCode != null && currencyCodes.ContainsKey(isoCurrencyCode) && Currency != null)
		        {
			        Currency.text = " " + currencyCodes[isoCurrencyCode].UnicodeArialSymbol;
		        }
	        }

	        // Only the first ProductContent entry is read, so the pack needs at least one entry.
	        var premiumAccountDuration = Item.ProductContent[0].Count;
	        var basePrice = Item.BaseItemPrice;
	        var bonusAmount = premiumAccountDuration - basePrice;

	        // assign picture
			Preview.sprite = Caches.PremiumAccountShopPreviews.Get(Item.PreviewIndex);

			// full price
			if (FullValue != null)
		        FullValue.text = Utils.ToSpacedString(premiumAccountDuration);

			// Refresh also redraws the selection frame, so a rebuilt card matches its Selected
			// flag right away.
			EnableTag(Item.Tag);
            RefreshSelection();
        }

        public void RefreshSelection()
        {
            SelectionFrame.gameObject.SetActive(Selected);
        }

        private void EnableTag(string tag)
        {
            // Shows only the TagHost child named like tag. A null or unknown tag hides all of
            // them.
            for (var i = 0; i < TagHost.childCount; i++)
            {
                var child = TagHost.GetChild(i);
                child.gameObject.SetActive(child.name == tag);
            }
        }
    }
}
