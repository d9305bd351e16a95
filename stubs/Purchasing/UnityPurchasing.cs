// Stand-in for Unity's in-app purchasing package (UnityEngine.Purchasing): no store is reached and nothing is paid. The
// store knows the products that store.json in the stand-in server's data folder prices ({"<store product id>": "<price>"});
// every purchase ends unpaid (OnPurchaseFailed). Only a test's own call (Store.PayNextPurchase) makes the next purchase
// end paid (ProcessPurchase).
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks;
using MiniJSON;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PurchasingUnavailable }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> mIds = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!mIds.Contains(id)) mIds.Add(id);
            return this;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        /// <summary>Set only on a paid purchase.</summary>
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> mById = new Dictionary<string, Product>();

        /// <summary>Any product the builder named, available or not.</summary>
        public Product WithID(string id)
        {
            Product product;
            mById.TryGetValue(id, out product);
            return product;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on a later frame: initialized with every product the builder named, those the store prices
        /// available; failed when it prices none of them.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, object> prices = Store.Prices();
            var controller = new Store.Controller(listener);
            bool any = false;
            foreach (string id in builder.mIds)
            {
                object price;
                bool known = prices.TryGetValue(id, out price);
                controller.products.mById[id] = new Product { availableToPurchase = known, metadata = new ProductMetadata { localizedPriceString = price as string } };
                any |= known;
            }
            Engine.Later(() =>
            {
                if (any) listener.OnInitialized(controller, controller);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }

    /// <summary>The stand-in's store, no part of the package: its prices, its controller, and the hook that pays.</summary>
    public static class Store
    {
        private static bool sPayNext;

        /// <summary>For a test's own use only: the next purchase ends paid.</summary>
        public static void PayNextPurchase() { sPayNext = true; }

        internal static Dictionary<string, object> Prices()
        {
            string file = Path.Combine(GameServer.DataFolder, "store.json");
            return File.Exists(file) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(file)) : new Dictionary<string, object>();
        }

        internal class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener mListener;
            private readonly ProductCollection mProducts = new ProductCollection();

            public Controller(IStoreListener listener) { mListener = listener; }

            public ProductCollection products { get { return mProducts; } }

            /// <summary>Answers on a later frame: unpaid, unless a test asked for a paid one.</summary>
            public void InitiatePurchase(Product product)
            {
                bool paid = sPayNext;
                sPayNext = false;
                Engine.Later(() =>
                {
                    if (paid)
                    {
                        product.transactionID = "test-" + Guid.NewGuid().ToString("N");
                        product.receipt = "test purchase, not from a store";
                        mListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                    }
                    else
                    {
                        mListener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    }
                });
            }
        }
    }
}
