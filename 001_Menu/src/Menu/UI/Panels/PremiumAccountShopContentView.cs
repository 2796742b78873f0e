/*
 * Runs the premium-account shop page: one widget per available pack from PremiumAccountShopConfig,
 * a single selection, and a purchase button showing the selected pack's store price. Setup waits
 * for Backend.Initialized in OnEnable. After that it hooks the IAP manager's purchase-complete and
 * initialize-finished events, so prices appear once the store is ready. Selection drives both the
 * widget frames and the button price, and Purchase sends the selected pack id to PurchaseManager.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class PremiumAccountShopContentView : MonoBehaviour
    {
        private bool _Populated;

        private IAP.IAPManager _IAPManager;

        /// <summary>
        /// Holds the widgets created by the latest Rebuild. These are the only ones that Refresh
        /// and SetSelectedItem touch.
        /// </summary>
        private List<PremiumAccountShopItemWidget> ActiveWidgets = new List<PremiumAccountShopItemWidget>();
        public PremiumAccountShopItemWidget PremiumAccountShopItem;
        public RectTransform PremiumAccountShopItemContainer;
        public Button PurchaseButton;
        public Text PurchaseButtonPrice;
        public Text PurchaseButtonCurrency;

        public PremiumAccountShopItemWidget SelectedItem { get; private set; }
        private bool _IsInitialized;

        void OnEnable()
        {
            if(Backend.Initialized)
            {
                Intialize();
                Rebuild();
            }
        }

        /// <summary>
        /// Guarded by _IsInitialized, so the button listener and event handlers are added once,
        /// however often the view is enabled.
        /// </summary>
        private void Intialize()
        {
            if (_IsInitialized)
                return;
            _IAPManager = ContainerHolder.Container.Resolve<IAP.IAPManager>();
            PurchaseButton.onClick.AddListener(Purchase);
            _IAPManager.OnPurchaseComplete += OnRebuild;
            _IAPManager.OnInitializeFinished += OnInitializeFinished;
            _IsInitialized = true;
        }

        /// <summary>
        /// Passes no force flag, so once the list has been populated this call returns without
        /// rebuilding.
        /// </summary>
        void OnRebuild(bool result)
        {
            Rebuild();
        }

        /// <summary>
        /// Store data arrives after the widgets may already exist. Refreshing and reapplying the
        /// selection fills in the widget prices and the purchase button price.
        /// </summary>
        void OnInitializeFinished()
        {
            Refresh();
            SetSelectedItem(SelectedItem);
        }

        /// <summary>
        /// Without force, only the first call builds. A null pack list leaves the existing children
        /// in place and returns before _Populated is set.
        /// </summary>
        public void Rebuild(bool force = false)
        {
            if (_Populated && !force)
                return;
            ActiveWidgets.Clear();
            var packs = Tools.SingletonScriptableObject<PremiumAccountShopConfig>.Instance.RetrieveAvailablePacks();
            if (packs == null)
                return;

            // Destroy is deferred to the end of the frame, so childCount stays stable while this
            // loop runs.
            for (var i = 0; i < PremiumAccountShopItemContainer.childCount; i++)
            {
                Destroy(PremiumAccountShopItemContainer.GetChild(i).gameObject);
            }

            for (var i = 0; i < packs.Count; i++)
            {
                var widget = Instantiate(PremiumAccountShopItem, PremiumAccountShopItemContainer);
                widget.Item = packs[i];
                widget.OnClick += OnShopItemClick;
                ActiveWidgets.Add(widget);
            }

			// Keeps the current selection when there is one. Otherwise it picks the first widget,
			// or null if no packs exist.
			var nextSel = SelectedItem != null? SelectedItem : ActiveWidgets.FirstOrDefault();
			SetSelectedItem(nextSel);
            _Populated = true;
            Refresh();
        }

        private void OnShopItemClick(PremiumAccountShopItemWidget item)
        {
            SetSelectedItem(item);
        }

        public void Purchase()
        {
            // "PremiumShop" is passed along with the pack id to PurchaseManager.
            PurchaseManager.PurchasePremiumAccount(SelectedItem.Item.PackId, "PremiumShop");
        }

        public void Refresh()
        {
            ActiveWidgets.ForEach(a => a.Refresh());
        }

        /// <summary>
        /// Exactly one widget, the one equal to item, gets Selected set. Every widget redraws its
        /// frame.
        /// </summary>
        public void SetSelectedItem(PremiumAccountShopItemWidget item)
        {
            SelectedItem = item;
            ActiveWidgets.ForEach(a =>
            {
                a.Selected = a == item;
                a.RefreshSelection();
            });

            // The button price is updated only when the IAP manager is initialized. Otherwise
            // OnInitializeFinished calls back here later.
            if(_IAPManager.Initialized)
            {
                var productData = _IAPManager.GetProductData(SelectedItem.Item.PackId);
                PurchaseButtonPrice.text = productData.localizedPriceString.TrimNotNumericSymbols();
                var isoCurrencyCode = productData.isoCurrencyCode;
                var currencyCodes = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                if (isoCurrencyCode != null && currencyCodes.ContainsKey(isoCurrencyCode))
                    PurchaseButtonCurrency.text = " " + currencyCodes[isoCurrencyCode].UnicodeArialSymbol;
            }
        }

        /// <summary>
        /// Removes this view's handlers from the IAP manager so its events no longer reach a
        /// destroyed view.
        /// </summary>
        void OnDestroy()
        {
            if(_IAPManager != null)
            {
                _IAPManager.OnPurchaseComplete -= OnRebuild;
                _IAPManager.OnInitializeFinished -= OnInitializeFinished;
            }
        }
    }
}
