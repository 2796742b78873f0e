/*
 * Drives the button under the ship tree. For the selected ship it activates one named state child,
 * recolors the button and fills in prices. On click it opens the buy or sell flow. The view
 * refreshes on enable, on tree selection changes and, once the ship module is resolved, on hangar
 * changes. Modules and definitions are resolved lazily on each refresh until they are available,
 * so early refreshes simply return.
 */
using CommonProtocol;
using DraviBex.SharedLogic.Modules;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DraviBex.SharedLogicBase;
using Tools;
using UnityEngine.Purchasing;

public class BuyShipButton : MonoBehaviour
{
  [Header("Settings")]
  public ShipTreeContent ShipTree;

  [Header("Content")]
  public RectTransform StatesHost;

  private ShipModule _ShipModule;
  private CaptainModule _CaptainModule;
  private DefinitionsContainer _Definitions;
  private Button _Button;
  private Image _Image;

  private void Awake()
  {
    ShipTree.OnSelectedNodeChanged += RefreshView;
    _Image = GetComponent<Image>();
    _Button = GetComponent<Button>();
    _Button.onClick.AddListener(Purchase);
  }

  private void OnEnable()
  {
    RefreshView();
  }

  private void OnDestroy()
  {
    if (_ShipModule != null)
    {
      _ShipModule.OnHangarChanged.Unsubscribe(RefreshView);
    }
  }

  private void RefreshView()
  {
    // Passes the tree's current selection, so every trigger refreshes for whichever node is
    // selected at that moment.
    RefreshView(ShipTree.SelectedNode);
  }

  private void RefreshView(ShipNodeWidget shipNode)
  {
    // Resolved only once. The hangar subscription sits inside this block, so it is added a single
    // time, and OnDestroy undoes it.
    if (_ShipModule == null)
    {
      var sharedLogic = ContainerHolder.Container.Resolve<ISharedLogic>();
      if (sharedLogic != null)
      {
        _ShipModule = sharedLogic.GetModule<ShipModule>();
        _CaptainModule = sharedLogic.GetModule<CaptainModule>();
      }

      if (_ShipModule == null)
      {
        return;
      }
      _ShipModule.OnHangarChanged.Subscribe(RefreshView);
    }

    if (_Definitions == null)
    {
      _Definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>();
      if (_Definitions == null)
      {
        return;
      }
    }

    if (shipNode == null)
    {
      return;
    }

    var shipDef = _Definitions.Defs.ShipDefDict[shipNode.ShipId];
    if (shipDef == null)
    {
      return;
    }

    var hangarShip = _ShipModule.GetHangarShip(shipNode.ShipId);
    // Branch order sets priority: an owned ship always shows Sell, even when the captain level,
    // premium or social conditions would also apply.
    if (hangarShip != null)
    {
      ActivateState("Sell");

      _Button.interactable = true;
      _Image.color = ColorConfig.Instance.MenuRedColor;
      var priceWidget = GetComponentInChildren<PriceViewWidget>();
      if (priceWidget != null)
      {
        priceWidget.Soft = shipDef.SellPriceSoft;
        priceWidget.Hard = 0;
        priceWidget.Refresh();
      }
    }
    else if (_CaptainModule.Level < shipDef.CaptainLevel)
    {
      ActivateState("LevelRestrict");

      _Button.interactable = false;
      _Image.color = ColorConfig.Instance.BlackButtonColor;
      var txt = GetComponentInChildren<Text>();
      txt.text = string.Format(LocalizedString.GetValue("MainMenu/ShipTree/CaptianLevelRestrict"), shipDef.CaptainLevel);
    }
    else if (shipDef.IsPremium)
    {
      ActivateState("BuyPremium");

      _Button.interactable = true;
      _Image.color = ColorConfig.Instance.PremiumColor;

      Text txtPrice = null;
      Text txtCurrency = null;

      // The price and currency labels are found by GameObject name among all child texts.
      foreach (var txt in GetComponentsInChildren<Text>())
      {
        if (txt.name == "TEXT_Price")
        {
          txtPrice = txt;
        }

        if (txt.name == "TEXT_Currency")
        {
          txtCurrency = txt;
        }
      }

      var iap = ContainerHolder.Container.Resolve<IAP.IAPManager>();
      // Until the IAP manager is initialized, the premium labels keep whatever text they already
      // had.
      if (iap.Initialized)
      {
        ProductMetadata productData = iap.GetProductData(shipDef.Id);
        // Only the numeric part of the store's localized price is shown. The symbol comes from the
        // currency definitions matched by ISO code, with a leading space.
        txtPrice.text = Utils.TrimNotNumericSymbols(productData.localizedPriceString);

        var isoCurrencyCode = productData.isoCurrencyCode;
        var definitionsById = SingletonBehaviour<DefinitionsContainer>.Instance.Defs.CurrencyCodeDefDict;
        if (isoCurrencyCode != null && definitionsById.ContainsKey(isoCurrencyCode))
        {
          txtCurrency.text = " " + definitionsById[isoCurrencyCode].UnicodeArialSymbol;
        }
      }
    }
    else if (shipDef.IsSocial)
    {
      ActivateState("Social");

      _Button.interactable = false;
      _Image.color = ColorConfig.Instance.BlackButtonColor;
      var txt = GetComponentInChildren<Text>();
      txt.text = LocalizedString.GetValue("MainMenu/ShipTree/DailyBonusCondition");
    }
    else
    {
      ActivateState("Buy");

      _Button.interactable = true;
      _Image.color = ColorConfig.Instance.PremiumColor;
      var priceWidget = GetComponentInChildren<PriceViewWidget>();
      if (priceWidget != null)
      {
        priceWidget.Soft = shipDef.PriceSoft;
        priceWidget.Hard = shipDef.PriceHard;
        priceWidget.Refresh();
      }
    }
  }

  private void Purchase()
  {
    if (ShipTree.SelectedNode == null)
    {
      return;
    }

    var shipDef = ShipTree.SelectedNode.ViewedShipDef;
    bool levelRestrict = _CaptainModule.Level < shipDef.CaptainLevel;
    var hangarShip = _ShipModule.GetHangarShip(ShipTree.SelectedNode.ShipId);
    // An unowned ship within the captain's level that is not social opens the buy window, premium
    // ships included.
    if (hangarShip == null && !levelRestrict && !shipDef.IsSocial)
    {
      WindowsIntializers.ShowBuyShipWindow(ShipTree.SelectedNode.ViewedShipDef);
    }
    else if (_ShipModule.OwnedShips.Count > 1)
    {
      WindowsIntializers.ShowSellShipWindow(hangarShip);
    }
    else
    {
      WindowsIntializers.ShowCanNotSellShipNotification();
    }
  }

  private void ActivateState(string state)
  {
    // Only children whose name equals the state stay active; if no name matches, every state child
    // is hidden.
    for (int i = 0; i < StatesHost.childCount; i++)
    {
      StatesHost.GetChild(i).gameObject.SetActive(StatesHost.GetChild(i).name == state);
    }
  }
}
