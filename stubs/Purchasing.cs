// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service that cannot be reached here. It
// answers unpaid: a purchase fails with PaymentDeclined unless a test's own call sets Catalogue.paid.
// The host fills the Catalogue with the prices of the products the store sells.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    // The store's side, which the host fills: a price for each product id it sells, one currency.
    public static class Catalogue
    {
        public static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
        public static string currencyCode = "";
        public static bool paid;
        public static readonly HashSet<string> bought = new HashSet<string>();
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        /// <summary>
        /// One store per call, unlike Unity IAP's IDs.Add, which takes several stores for one ID.
        /// </summary>
        public void Add(string id, string store)
        {
            idByStore[store] = id;
        }

        public IEnumerator GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
        }

        /// <summary>
        /// The store-specific IDs are dropped and storeSpecificId stays the generic id, whereas
        /// Unity IAP uses the ID given for the current store.
        /// </summary>
        public void AddProduct(string id, ProductType type, IDs storeIDs)
        {
            AddProduct(id, type);
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id)
        {
            return Array.Find(all, product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        // Answers on the next frame: without internet or with none of the products priced it fails,
        // else it hands over every product, available only where the catalogue prices it.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Player.Later(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                }
                else if (!builder.products.Exists(definition => Catalogue.prices.ContainsKey(definition.id)))
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    Store store = new Store(listener, builder.products.ConvertAll(definition => new Product
                    {
                        definition = definition,
                        availableToPurchase = Catalogue.prices.ContainsKey(definition.id),
                        metadata = new ProductMetadata { isoCurrencyCode = Catalogue.currencyCode, localizedPrice = Catalogue.prices.GetValueOrDefault(definition.id) }
                    }));
                    listener.OnInitialized(store, store);
                }
            });
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public Store(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection { all = products.ToArray() };
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Player.Later(() =>
            {
                if (!Catalogue.paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                if (product.definition.type == ProductType.NonConsumable)
                {
                    Catalogue.bought.Add(product.definition.id);
                }
                // The PurchaseProcessingResult returned is ignored; in Unity IAP, returning
                // Pending keeps the transaction open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            // Any extension type returns this store, which implements only IAppleExtensions, so a
            // request for another extension throws InvalidCastException; Unity IAP hands out the
            // extension of the platform's own store.
            return (T)(IStoreExtension)this;
        }

        // Hands the non-consumables bought to ProcessPurchase again.
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in products.all)
            {
                if (Catalogue.bought.Contains(product.definition.id))
                {
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
            }
            callback(true);
        }
    }
}
