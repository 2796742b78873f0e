/*
 * A node in a ship list, such as the ship tree or the hangar offers. Initialize runs once, and
 * only after the backend is ready and ShipId is set. It wires the button to raise OnClick with
 * this node and subscribes Refresh to hangar and captain-experience changes. It also sets the
 * preview sprite and, depending on the two flags, turns on the purchase badge or the store price.
 * The flags must therefore be set before Initialize. Refresh rebuilds the name, tier, force,
 * colors and lock state from the definition and from the owned hangar ship, if any. OnDestroy
 * removes both subscriptions.
 */
using System;
using IAP;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DraviBex.SharedLogic.Modules;
using Tools.UI;

[SelectionBase]
public class ShipNodeWidget : MonoBehaviour
{
    [Header("Ship")]
    public string ShipId;

    [Header("Settings")]
    public bool ShipTreeElement;
    /// <summary>
    /// Read only in Initialize to show the store price and offer frame.
    /// </summary>
    public bool HangarOfferElement;

    [Header("Content")]
    public Button Button;
    public Image ShipTypeIcon;
    public Text ShipTier;
    public Text ShipName;
    public Text ShipForce;
    public Image ShipBackground;
    public Image ShipView;
    public Image SelectionFrame;
    public Image HangarOfferFrame;
    public Image Lock;
    public Text LockText;
    public RectTransform HangarOfferPriceRoot;
    public Text HangarOfferPrice;
    public Text HangarOfferCurrency;
    public BadgeNotificationWidget BadgeNotificationWidget;

    private bool _Initialized;
    private DefinitionsContainer _Definitions;
    private ShipModule _ShipModule;
    private CaptainModule _CaptainModule;
    private IAPManager _IAPManager;

    /// <summary>
    /// Raised with this node when its button is clicked; ShipTreeContent uses it to change the
    /// selection.
    /// </summary>
    public event Action<ShipNodeWidget> OnClick;

    public DraviBex.SharedLogic.Modules.ShipDef ViewedShipDef { get; private set; }
    public CommonProtocol.ShipData ViewedShipData { get; private set; }

    public void Initialize()
    {
        // Later calls do nothing once initialized; a call before the backend is ready or with no
        // ShipId can be retried.
        if (!_Initialized && Backend.Initialized && !Utils.IsNullOrEmpty(ShipId))
        {
            _Initialized = true;
            var sharedLogic = Backend.SharedLogic;
            _ShipModule = sharedLogic.GetModule<ShipModule>();
            _CaptainModule = sharedLogic.GetModule<CaptainModule>();
            _Definitions = SingletonBehaviour<DefinitionsContainer>.Instance;

            Button.onClick.AddListener(() =>
            {
                if (OnClick != null)
                    OnClick(this);
            });

            _ShipModule.OnHangarChanged.Subscribe(Refresh);

            _CaptainModule.OnExperienceChanged.Subscribe(Refresh);

            var shipDef = _Definitions.Defs.ShipDefDict[ShipId];

            // The preview image is set once here, not in Refresh.
            ShipView.sprite = Caches.ShipPreviews.Get(shipDef.PreviewIndex);

            if (ShipTreeElement)
            {
                // The badge path is per ship, e.g. ShipId "frigate_1" gives
                // "Ship/Purchase/frigate_1".
                BadgeNotificationWidget.Path = $"Ship/Purchase/{ShipId}";
                BadgeNotificationWidget.gameObject.SetActive(true);
            }

            if (HangarOfferElement)
            {
                _IAPManager = ContainerHolder.Container.Resolve<IAPManager>();
                HangarOfferPriceRoot.gameObject.SetActive(true);
                HangarOfferFrame.gameObject.SetActive(true);
                // The price is read once at initialization and is not refreshed on later changes.
                var metadata = _IAPManager.GetProductData(ShipId);
                var isoCurrencyCode = metadata.isoCurrencyCode;

                var currency = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
                if(isoCurrencyCode != null && currency.ContainsKey(isoCurrencyCode))
                    HangarOfferCurrency.text = currency[isoCurrencyCode].UnicodeArialSymbol;

                var str = Utils.TrimNotNumericSymbols(metadata.localizedPriceString);

                HangarOfferPrice.text = str;
            }
            Refresh();
        }
    }

    private void OnDestroy()
    {
        if (_ShipModule != null)
            _ShipModule.OnHangarChanged.Unsubscribe(Refresh);

        if (_CaptainModule != null)
            _CaptainModule.OnExperienceChanged.Unsubscribe(Refresh);
    }

    public void Refresh()
    {
        if (!_Initialized)
            return;

        ViewedShipDef = _Definitions.Defs.ShipDefDict[ShipId];
        // Null when the ship is not in the hangar, which drives the force source, background and
        // lock below.
        ViewedShipData = _ShipModule.GetHangarShip(ShipId);

        var textColor = GetTextColor(ViewedShipDef);
        var backgroundColor = GetBackgroundColor(ViewedShipDef, ViewedShipData);

        // Owned ships outside the tree show their own force; tree nodes and unowned ships use
        // fresh data built from the definition.
        var force = ShipStrengthCalculator.Calculate(ViewedShipData != null && !ShipTreeElement ? ViewedShipData : _ShipModule.CreateShipData(ViewedShipDef));

        // Uses the definition's Name directly, not a localized key.
        ShipName.text = ViewedShipDef.Name;
        ShipTier.text = (ViewedShipDef.Tier +1).ToRomanString();
        ShipForce.text = Utils.ToSpacedString(force);
        ShipTypeIcon.sprite = Caches.ShipIcons.Get(ViewedShipDef.ShipType);

        ShipName.color = textColor;
        ShipTier.color = textColor;
        ShipTypeIcon.color = textColor;

        ShipBackground.color = backgroundColor;

        // Owned ships are never locked; e.g. captain level 4 with a ship needing level 6 is locked
        // and the text is formatted with 6.
        var shipLocked = ViewedShipData == null && _CaptainModule.Level < ViewedShipDef.CaptainLevel;
        Lock.gameObject.SetActive(shipLocked);

        LockText.text = shipLocked ? string.Format(LocalizedString.GetValue("MainMenu/ShipTree/CaptianLevelRestrictOnShip"), ViewedShipDef.CaptainLevel) : string.Empty;
    }

    public void SetSelected(bool selected)
    {
        SelectionFrame.gameObject.SetActive(selected);
    }

    /// <summary>
    /// Social takes priority over premium; anything else gets the normal color.
    /// </summary>
    private Color GetTextColor(DraviBex.SharedLogic.Modules.ShipDef shipDef)
    {
            if (shipDef.IsSocial)
                return Tools.SingletonScriptableObject<ColorConfig>.Instance.SocialColor;

            if (shipDef.IsPremium)
                return Tools.SingletonScriptableObject<ColorConfig>.Instance.PremiumColor;

            return Tools.SingletonScriptableObject<ColorConfig>.Instance.NormalColor;
    }

    private Color GetBackgroundColor(DraviBex.SharedLogic.Modules.ShipDef shipDef, CommonProtocol.ShipData shipData)
    {
        // In the tree, owned ships get the bought background before the social and premium checks
        // apply.
        if (ShipTreeElement && shipData != null)
            return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundBoughtColor;

        if (shipDef.IsSocial)
            return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundSocialColor;

        if (shipDef.IsPremium)
            return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundPremiumColor;

        return Tools.SingletonScriptableObject<ColorConfig>.Instance.SNBackgroundNormalColor;
    }
}
