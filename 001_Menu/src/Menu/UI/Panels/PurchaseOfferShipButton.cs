/*
 * Drives the hangar button that buys the ship currently shown by the HangarController. Start wires
 * the click to a purchase tagged "HangarShipOffer", then subscribes Refresh to OnViewedShipChanged
 * and runs it once. Refresh hides the button when the viewed ship is already the selected ship.
 * Otherwise it fills the price and currency symbol from the IAP product whose id matches the ship
 * definition id. OnDestroy unsubscribes, but only while the HangarController instance still
 * exists.
 */
using IAP;
using UnityDI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Menu.UI.Panels
{
    public class PurchaseOfferShipButton : MonoBehaviour
    {
        public Text Price;
        public Text Currency;
        private Button _Button;

        private void Start()
        {
            _Button = transform.GetChild(0).GetComponent<Button>();
            // The ship is read when the button is clicked, not when it is wired, so a click always
            // buys whatever ship is on view.
            _Button.onClick.AddListener(() => PurchaseManager.PurchaseShip(SingletonBehaviour<HangarController>.Instance.ViewedShipDef, "HangarShipOffer"));

            SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged += Refresh;
            Refresh();
        }

        private void OnDestroy()
        {
            if (SingletonBehaviour<HangarController>.Instance != null)
                SingletonBehaviour<HangarController>.Instance.OnViewedShipChanged -= Refresh;
        }

        private void Refresh()
        {
            // Before the backend is up nothing changes, and the button keeps its scene state until
            // the next viewed-ship change.
            if (Backend.Initialized)
            {
                var shipModule = Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>();
                var selected = shipModule.SelectedShipID == SingletonBehaviour<HangarController>.Instance.ViewedShipDef.Id;
                var activeButton = !selected;
                _Button.gameObject.SetActive(activeButton);

                if (activeButton)
                {
                    var purChaser = ContainerHolder.Container.Resolve<IAPManager>();
                    // If the store is not ready, the button stays visible with its previous price
                    // texts.
                    if (!purChaser.Initialized)
                        return;

                    var metadata = purChaser.GetProductData(SingletonBehaviour<HangarController>.Instance.ViewedShipDef.Id);
                    var isoCurrencyCode = metadata.isoCurrencyCode;

                    var currency = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                    // An unknown or null currency code leaves the old symbol in place instead of
                    // clearing it.
                    if (isoCurrencyCode != null && currency.ContainsKey(isoCurrencyCode))
                        Currency.text = currency[isoCurrencyCode].UnicodeArialSymbol;

                    // Only the numeric part of the store's localized price is kept; the symbol
                    // comes from the currency table above.
                    var str = Utils.TrimNotNumericSymbols(metadata.localizedPriceString);
                    Price.text = str;
                }
            }
        }
    }
}
