/*
 * Lists the available hard currency packs as widgets and keeps one selected. It shows the selected
 * pack's store price and currency symbol on the purchase button, which buys that pack. On enable,
 * once the backend is ready, it subscribes to IAP events once. It then builds the list the first
 * time, or only refreshes the existing widgets after that. When IAP finishes initializing, the
 * widgets and the button price are refreshed, since store prices are only read once IAP is
 * initialized.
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
    public class HardShopContentView : MonoBehaviour
    {
        public HardShopItemWidget HardShopItem;
        public RectTransform HardShopItemContainer;
        public Button PurchaseButton;
        public Text PurchaseButtonPrice;
        public Text PurchaseButtonCurrency;

        public HardShopItemWidget SelectedItem { get; private set; }

        private IAPManager _IAPManager;
        /// <summary>
        /// True after the first full build; unforced Rebuild calls then return at once.
        /// </summary>
        private bool _Populated;
        private bool _IsInitialized;

        private List<HardShopItemWidget> ActiveWidgets = new List<HardShopItemWidget>();

        private void OnEnable()
        {
            // If the backend is not ready when enabled, nothing is built until a later enable.
            if (Backend.Initialized) {
                Intialize();
                if (!_Populated) {
                    Rebuild();
                }
                else {
                    Refresh();
                }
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
            Rebuild(); 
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

            var items = SingletonScriptableObject<HardShopConfig>.Instance.RetrieveAvailablePacks();

            // A null list leaves _Populated false, so the next enable tries again.
            if (items == null) {
                return;
            }

            // Destroy is deferred, so the child count stays fixed during the loop.
            for (int i = 0; i < HardShopItemContainer.childCount; i++) {
                Destroy(HardShopItemContainer.GetChild(i).gameObject);
            }

            for (int i = 0; i < items.Count; i++) {
                var widget = Instantiate(HardShopItem, HardShopItemContainer);
                widget.Item = items[i];
                widget.OnClick += OnShopItemClick;
                ActiveWidgets.Add(widget);
            }

            // Keeps the previous selection if there is one, otherwise the first widget; with no
            // packs, FirstOrDefault gives null.
            var itemToSelect = SelectedItem != null ? SelectedItem : ActiveWidgets.FirstOrDefault();
            SetSelectedItem(itemToSelect);

            _Populated = true;

            Refresh();
        }

        private void OnShopItemClick(HardShopItemWidget item)
        {
            SetSelectedItem(item);
        }

        public void Purchase()
        {
            // Reads the pack id from the current selection and passes "HardShop" as the purchase
            // source.
            PurchaseManager.PurchaseHardPack(SelectedItem.Item.PackId, "HardShop");
        }

        public void Refresh()
        {
            ActiveWidgets.ForEach(a => {
                a.Refresh();
            });
        }

        public void SetSelectedItem(HardShopItemWidget item)
        {
            SelectedItem = item;

            ActiveWidgets.ForEach(a => {
                // Reference comparison gives the frame to exactly the passed widget, or to none
                // when it is null.
                a.Selected = ReferenceEquals(a, item);
                a.RefreshSelection();
            });

            // Before IAP is initialized, the button texts keep their previous values;
            // OnInitializeFinished calls this again to fill them.
            if (_IAPManager != null && _IAPManager.Initialized) {
                var metadata = _IAPManager.GetProductData(SelectedItem.Item.PackId);
                // Digits come from the store string; the currency symbol is looked up separately
                // below.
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
