// Stand-in for Unity IAP (UnityEngine.Purchasing): the members the game calls, over a fake store.
// The store lists the products it is given and answers every purchase as not paid, unless a test
// sets FakeStore.PurchasesPaid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    /// <summary>
    /// The fake store never fails to initialize, so no reason is named.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!ProductIds.Contains(id))
                ProductIds.Add(id);
            return this;
        }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string currencyCode)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string productId)
        {
            id = productId;
        }

        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(string productId, ProductMetadata productMetadata)
        {
            definition = new ProductDefinition(productId);
            metadata = productMetadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _Products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _Products = products.ToDictionary(a => a.definition.id);
        }

        /// <summary>
        /// Null for a product the store was not given.
        /// </summary>
        public Product WithID(string id)
        {
            Product product;
            _Products.TryGetValue(id, out product);
            return product;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// The fake store knows every product it is given, so initialization always succeeds.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new FakeStore(listener, builder.ProductIds), new FakeExtensionProvider());
        }
    }

    /// <summary>
    /// The store behind the stand-in, like Unity's own fake store in the editor: each product is
    /// priced at $0.01, and no purchase is paid.
    /// </summary>
    public class FakeStore : IStoreController
    {
        /// <summary>
        /// Only tests set this, to have purchases paid.
        /// </summary>
        public static bool PurchasesPaid;

        private readonly IStoreListener _Listener;

        internal FakeStore(IStoreListener listener, IEnumerable<string> productIds)
        {
            _Listener = listener;
            products = new ProductCollection(productIds.Select(a => new Product(a, new ProductMetadata("$0.01", "USD"))));
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);

            if (product == null)
                _Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            else if (!PurchasesPaid)
                _Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            else
                _Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    internal class FakeExtensionProvider : IExtensionProvider
    {
    }
}
