/*
 * Shows the hangar promo for the preferred offer pack derived from the starter pack id, with its
 * name, store price, sale percent and preview image. On first enable it hides its first child and
 * resolves the IAPManager. It then waits in a coroutine until both the backend and the store are
 * initialized. After that it subscribes Refresh to hangar changes and to successful purchases.
 * Refresh does nothing until that point, and it finishes by calling RefreshVisibility, which shows
 * the first child only when a pack exists and the shop module reports it available.
 */
using System.Collections;
using IAP;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using Menu.Config;
using UnityEngine.Events;

public class OfferPackHangarPreview : MonoBehaviour
{
    public Image Preview;

    public Text NamePack;
    public Text PriceText;
    public Text PriceCurrency;
    public Text SaleText;

    public Button Button;

    private IAPManager _Purchaser;

    private OfferShopItem _Item;

    private bool _Initialized;

    public const string StarterPackName = "offerpack_starter";

    private void OnEnable()
    {
        // The coroutine is restarted on every enable; if the object was disabled mid-wait,
        // initialization simply runs again.
        StartCoroutine(InitializeTask());
        // This call is a no-op until the first initialization completes, and it refreshes the view
        // on later enables.
        Refresh();
    }

    private IEnumerator InitializeTask()
    {
        if (_Initialized)
            yield break;

        PrepareInitialization();
        yield return new WaitUntil(() => CanInitialize());
        Initialize();

        Refresh();
    }

    private void PrepareInitialization()
    {
        // The promo stays hidden while waiting, so no stale or empty content is shown.
        transform.GetChild(0).gameObject.SetActive(false);
        _Purchaser = ContainerHolder.Container.Resolve<IAPManager>();
    }

    private bool CanInitialize()
    {
        return Backend.Initialized && _Purchaser.Initialized;
    }

    private void Initialize()
    {
        // Set before subscribing, so InitializeTask on a later enable exits immediately and
        // handlers are added only once.
        _Initialized = true;
        Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>().OnHangarChanged.Subscribe(Refresh);
        _Purchaser.OnPurchaseComplete += OnPurchaseComplete;
    }

    private void Refresh()
    {
        if (!_Initialized)
            return;

        // The pack is re-chosen on each refresh, so hangar changes or purchases can switch it or
        // make it disappear.
        _Item = OfferShopConfig.GetPreferedOfferPack(StarterPackName);

        if (_Item == null)
        {
            RefreshVisibility();
            return;
        }           

        NamePack.text = LocalizedString.GetValue("OfferPacks/" + _Item.PackId + "/DisplayName");

        var metadata = _Purchaser.GetProductData(_Item.PackId);
        var isoCurrencyCode = metadata.isoCurrencyCode;

        var currency = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
        if (isoCurrencyCode != null && currency.ContainsKey(isoCurrencyCode))
            PriceCurrency.text = currency[isoCurrencyCode].UnicodeArialSymbol;

        var str = Utils.TrimNotNumericSymbols(metadata.localizedPriceString);
        PriceText.text = str;
        
        // Sale is a fraction: 0.25 becomes 25 and shows "25%"; the int cast truncates, so 0.339
        // shows "33%".
        SaleText.text = Utils.ToSpacedString((int)(_Item.Sale * 100)) + "%";
        
        Preview.sprite = Caches.OfferPromoPreviews.Get(_Item.PreviewIndex);

        // Listeners are replaced on every refresh so one click opens exactly one window.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(() =>
        {
            // Reads the _Item field at click time, so it always opens the pack from the latest
            // refresh.
            WindowsIntializers.ShowOfferPackWindow(_Item.PackId, null, null, "HangarOfferPack");
            Integrations.GameAnalyticsIntegrations.GAController.OnHangarOfferClick("OfferPack");
        });
        
        RefreshVisibility();
    }

    private void OnPurchaseComplete(bool isComplete)
    {
        // Failed or cancelled purchases leave the view unchanged.
        if (isComplete)
            Refresh();
    }

    private void RefreshVisibility()
    {
        var avalable = (_Item != null && Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShopModule>().CheckProductAvalable(_Item.PackId));
        transform.GetChild(0).gameObject.SetActive(avalable);
    }

    private void OnDestroy()
    {
        if (_Purchaser != null)
            _Purchaser.OnPurchaseComplete -= OnPurchaseComplete;

        // Each unsubscription is guarded because OnDestroy can run before initialization ever
        // finished.
        if (Backend.SharedLogic != null)
            Backend.SharedLogic.GetModule<DraviBex.SharedLogic.Modules.ShipModule>().OnHangarChanged.Unsubscribe(Refresh);
    }
}
