/*
 * Sets up one shop entry for a chest and buys it either with currency or through a rewarded ad.
 * Refresh runs once from Start: it reads the chest definition for ChestId, shows the matching
 * chest and purchase views and hooks the button to Purchase. A purchase that succeeds on either
 * path calls PurchaseManager.PurchaseChest and then OpenChest for the loot. The loot is passed to
 * ChestOpenController, which plays the opening sequence.
 */
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChestPreview : MonoBehaviour
{
    [Header("Chest")] public string ChestId;
    public ChestPurchaseType PurchaseType;

    [Header("Content")] public Text ChestName;
    public RectTransform ChestViewsHost;
    public RectTransform PurchaseViewsHost;

    private ChestDef _ChestDef;
    private Button _Button;

    private void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        var container = ContainerHolder.Container.Resolve<DefinitionsContainer>();
        _ChestDef = container.Defs.ChestDefDict[ChestId];

        var localizationString = "Chest/" + _ChestDef.Id;
        var localized = new LocalizedString(localizationString);
        ChestName.text = localized.Value.ToUpper();
        // Only the child whose name equals ChestId stays active, so the host holds one child per
        // chest, each named by its id.
        for (var i = 0; i < ChestViewsHost.childCount; i++)
        {
            var child = ChestViewsHost.GetChild(i).gameObject;
            child.SetActive(child.name == ChestId);
        }

        for (var i = 0; i < PurchaseViewsHost.childCount; i++)
        {
            var child = PurchaseViewsHost.GetChild(i).gameObject;
            // The enum name plus "Button" picks the view; for example, Currency selects the child
            // named "CurrencyButton".
            child.SetActive(child.name == PurchaseType + "Button");
        }

        _Button = GetComponent<Button>();
        _Button.onClick.AddListener(delegate { Purchase(); });
        if (PurchaseType == ChestPurchaseType.Currency)
        {
            var view = GetComponentInChildren<PriceViewWidget>();
            view.Soft = _ChestDef.PriceSoft;
            view.Hard = _ChestDef.PriceHard;
            view.Refresh();
        }
    }

    private void Purchase()
    {
        // Any purchase type other than Ad, None included, takes the currency path below.
        if (PurchaseType == ChestPurchaseType.Ad)
        {
            ShowAd();
            return;
        }

        var pm = ContainerHolder.Container.Resolve<DraviBex.SharedLogicBase.ISharedLogic>();
        var currency = pm.GetModule<CurrencyModule>();
        if (currency.CheckCurrency(_ChestDef.PriceSoft, _ChestDef.PriceHard))
        {
            if (PurchaseManager.PurchaseChest(ChestId))
            {
                var loot = PurchaseManager.OpenChest(ChestId);
                ChestOpenController.Instance.OpenChest(ChestId, loot);
            }
        }
        else
        {
            // The shop opens for the shortfall: with PriceHard 50 and 20 hard currency, the hard
            // shop asks for 30. Hard currency is checked first, so the soft shop opens only when
            // hard currency covers its price.
            if (currency.Hard < _ChestDef.PriceHard)
                WindowsIntializers.ShowHardCurrencyShopWindow(_ChestDef.PriceHard - currency.Hard);
            else
            {
                WindowsIntializers.ShowSoftCurrencyShopWindow(_ChestDef.PriceSoft - currency.Soft);
            }
        }
    }

    private void ShowAd()
    {
        if (!Advertisement.IsReady("rewardedVideo"))
        {
            var message = LocalizedString.GetValue("Windows/ShowAdIsNotReady/MainMessage");
            WindowsIntializers.ShowNotification(string.Empty, message);
            return;
        }

        // The button stays disabled until HandleAdResult runs, which blocks a second ad request
        // while one is showing.
        _Button.interactable = false;
        var options = new ShowOptions {resultCallback = HandleAdResult};
        Advertisement.Show("rewardedVideo", options);
        Integrations.GameAnalyticsIntegrations.GAController.OnAdvertisementRequest();
    }

    private void HandleAdResult(ShowResult result)
    {
        // Only a finished ad grants the chest; any other result just re-enables the button below.
        if (result == ShowResult.Finished)
        {
            if (PurchaseManager.PurchaseChest(ChestId))
            {
                var loot = PurchaseManager.OpenChest(ChestId);
                ChestOpenController.Instance.OpenChest(ChestId, loot);
                // Requires an AdChestTimeLimiter on the same object.
                GetComponent<AdChestTimeLimiter>().UseChest();
                Integrations.GameAnalyticsIntegrations.GAController.OnAdvertisementChest();
            }
        }

        _Button.interactable = true;
    }


    public enum ChestPurchaseType
    {
        None,
        Ad,
        Currency
    }
}
