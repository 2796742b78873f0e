using System;
using System.Linq;
using DraviBex.SharedLogicClient;
using Integrations.GameAnalyticsIntegrations;
using Menu.Config;
using Tools;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IAP
{
    /// <summary>
    /// The real-money store. It offers the hard currency, premium account and offer packs of the
    /// shop configs and the premium ships, and delivers a paid purchase through the shared logic.
    /// </summary>
    public class IAPManager : IStoreListener
    {
        private IStoreController _StoreController;
        private PurchaseType _PurchaseType;

        public bool Initialized { get; private set; }

        public event Action OnInitializeFinished;

        /// <summary>
        /// True once a paid purchase is delivered; false when the purchase fails or is not paid.
        /// </summary>
        public event Action<bool> OnPurchaseComplete;

        /// <summary>
        /// The products come from the definitions, so DefinitionsContainer must be registered first.
        /// </summary>
        public IAPManager()
        {
            HardShopConfig hardShop = SingletonScriptableObject<HardShopConfig>.Instance;
            PremiumAccountShopConfig premiumShop = SingletonScriptableObject<PremiumAccountShopConfig>.Instance;
            var productIds = hardShop.BasicPacks.Concat(hardShop.ReplacementPacks).Select(a => a.PackId)
                .Concat(premiumShop.BasicPacks.Concat(premiumShop.ReplacementPacks).Select(a => a.PackId))
                .Concat(SingletonScriptableObject<OfferShopConfig>.Instance.BasicPacks.Select(a => a.PackId))
                .Concat(ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.ShipDefs.Where(a => a.IsPremium).Select(a => a.Id));
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (string productId in productIds)
            {
                builder.AddProduct(productId, ProductType.Consumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Null until the store is initialized, and for a product the store does not offer.
        /// </summary>
        public ProductMetadata GetProductData(string productId)
        {
            Product product = Initialized ? _StoreController.products.WithID(productId) : null;
            return product != null ? product.metadata : null;
        }

        /// <summary>
        /// The purchase ends later in OnPurchaseComplete. The cart type names the screen the
        /// purchase was started from.
        /// </summary>
        public void InitiatePurchase(string productId, PurchaseType type, string cartType)
        {
            if (!Initialized)
            {
                OnPurchaseComplete?.Invoke(false);
                return;
            }

            Debug.LogFormat("Purchase {0} ({1}) from {2}", productId, type, cartType);
            _PurchaseType = type;
            _StoreController.InitiatePurchase(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _StoreController = controller;
            Initialized = true;
            OnInitializeFinished?.Invoke();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Store initialization failed: " + error);
        }

        /// <summary>
        /// A paid pack is delivered as the shop product of the same id; so is a premium ship, which
        /// the ship module sells to no one.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string productId = e.purchasedProduct.definition.id;

            SharedLogicCommand.ShopModule.PurchaseProduct(productId);
            if (_PurchaseType == PurchaseType.Ship)
            {
                GAController.OnShipPurchase(productId);
            }

            OnPurchaseComplete?.Invoke(true);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.LogWarning("Purchase failed: " + reason);
            OnPurchaseComplete?.Invoke(false);
        }
    }
}
