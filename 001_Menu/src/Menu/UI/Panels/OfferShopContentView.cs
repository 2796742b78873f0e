/*
 * Lists the offer packs from OfferShopConfig.GetNotOwnedOfferPacks, keeps one selected and shows
 * its store price on the purchase button. Pressing the button opens the offer pack window for the
 * selected pack rather than buying it directly. Only the first enable after the backend is ready
 * builds the list. Every completed purchase forces a rebuild, and the selection carries over to
 * the new widget with the same pack id.
 */
using System.Collections.Generic;
using System.Linq;
using CommonProtocol;
using IAP;
using Menu.Config;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicClient;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using PurchaseType = CommonProtocol.PurchaseType;

namespace Menu.UI.Panels
{
    public class OfferShopContentView : MonoBehaviour
    {
        public OfferShopItemWidget OfferShopItem;
        public RectTransform OfferShopItemContainer;
        public Button PurchaseButton;
        public Text PurchaseButtonPrice;
        public Text PurchaseButtonCurrency;

        public OfferShopItemWidget SelectedItem { get; private set; }

        private IAPManager _IAPManager;
        private bool _Populated;
        private bool _IsInitialized;

        private List<OfferShopItemWidget> ActiveWidgets = new List<OfferShopItemWidget>();

        private void OnEnable()
        {
            if (Backend.Initialized) {
                Intialize();
                // Unforced, so only the first successful enable builds the list; later enables
                // keep it.
                Rebuild();
            }
        }
        
        private void Intialize()
        {
            if (_IsInitialized) {
                return;
            }
            _IAPManager = ContainerHolder.Container.Resolve<IAPManager>();
            PurchaseButton.onClick.AddListener(Purchase);
            _IAPManager.OnPurchaseComplete += OnRebuild;
            _IAPManager.OnInitializeFinished += OnInitializeFinished;
            _IsInitialized = true;
        }

        private void OnRebuild(bool result) 
        {
            // Forced after every purchase completion, whatever the result flag, so the pack list
            // is fetched again.
            Rebuild(true);
        }

        private void OnInitializeFinished()
        {
            Refresh();
            SetSelectedItem(SelectedItem);
        }

        public void Rebuild(bool force = false)
        {
            if (_Populated && !force) {
                return;
            }

            ActiveWidgets.Clear();

            var items = OfferShopConfig.GetNotOwnedOfferPacks();

            // A null list leaves _Populated false, so a later call tries again.
            if (items == null) {
                return;
            }

            for (int i = 0; i < OfferShopItemContainer.childCount; i++) {
                Destroy(OfferShopItemContainer.GetChild(i).gameObject);
            }

            for (int i = 0; i < items.Count; i++) {
                var widget = Instantiate(OfferShopItem, OfferShopItemContainer);
                widget.Item = items[i];
                widget.OnClick += OnShopItemClick;
                ActiveWidgets.Add(widget);
            }

            // After a forced rebuild SelectedItem can still point at a destroyed widget from the
            // old list, so the same pack is looked up among the new widgets instead.
            var previousItem = SelectedItem;
            // If pack X was selected and is still listed, its new widget is picked; if X is gone,
            // the first widget is picked; with no widgets, the result is null, which
            // SetSelectedItem ignores.
            var itemToSelect = ActiveWidgets.FirstOrDefault(w => !ReferenceEquals(previousItem, null) && w.Item.PackId == previousItem.Item.PackId) ?? ActiveWidgets.FirstOrDefault();
            SetSelectedItem(itemToSelect);

            _Populated = true;

            Refresh();
        }

        private void OnShopItemClick(OfferShopItemWidget item)
        {
            SetSelectedItem(item);
        }

        public void Purchase()
        {
            // Passes the selected pack id and "PremiumShop" as the source, with null for the two
            // other arguments.
            WindowsIntializers.ShowOfferPackWindow(SelectedItem.Item.PackId, null, null, "PremiumShop");
        }

        public void Refresh()
        {
            ActiveWidgets.ForEach(a => {
                a.Refresh();
            });
        }

        public void SetSelectedItem(OfferShopItemWidget item)
        {
            // Ignoring null keeps the old SelectedItem when the list is empty.
            if(item == null) return;
            SelectedItem = item;

            ActiveWidgets.ForEach(a => {
                a.Selected = ReferenceEquals(a, item);
                a.RefreshSelection();
            });

            // Before IAP is initialized, the button texts keep their previous values;
            // OnInitializeFinished calls this again with the current selection.
            if (_IAPManager.Initialized) {
                var metadata = _IAPManager.GetProductData(SelectedItem.Item.PackId);
                PurchaseButtonPrice.text = Utils.TrimNotNumericSymbols(metadata.localizedPriceString);
                string code = metadata.isoCurrencyCode;
                var currencyCodeDefs = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                // A null or unknown currency code leaves the currency text unchanged.
                if (code != null && currencyCodeDefs.ContainsKey(code)) {
                    PurchaseButtonCurrency.text = " " + currencyCodeDefs[code].UnicodeArialSymbol;
                }
            }
        }

        private void OnDestroy()
        {
            // The handlers were only added in Intialize, which is also where _IAPManager is set.
            if (_IAPManager != null) {
                _IAPManager.OnPurchaseComplete -= OnRebuild;
                _IAPManager.OnInitializeFinished -= OnInitializeFinished;
            }
        }
    }
}
