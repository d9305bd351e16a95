// Stand-in for the in-app purchase service (UnityEngine.Purchasing): no store is reached and nothing is paid. The store
// knows the products that store.json in the stand-in server's data folder prices ({"<store product id>": "<price>"});
// every purchase ends unpaid. Only a test's own call (PayNextPurchase) makes the next purchase end paid.
using System;
using System.Collections.Generic;
using System.IO;
using GameSparks;
using MiniJSON;

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>Set only on a paid purchase.</summary>
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public static class Store
    {
        private static bool sPayNext;

        /// <summary>For a test's own use only: the next purchase ends paid.</summary>
        public static void PayNextPurchase() { sPayNext = true; }

        /// <summary>Answers on a later frame with the products it knows, by id, out of those asked for
        /// (id -> store product id).</summary>
        public static void Initialize(Dictionary<string, string> storeIds, Action<Dictionary<string, Product>> onDone)
        {
            string file = Path.Combine(GameServer.DataFolder, "store.json");
            var prices = File.Exists(file) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(file)) : new Dictionary<string, object>();
            var products = new Dictionary<string, Product>();
            foreach (KeyValuePair<string, string> ids in storeIds)
            {
                object price;
                if (ids.Value != null && prices.TryGetValue(ids.Value, out price))
                {
                    products[ids.Key] = new Product { id = ids.Key, storeSpecificId = ids.Value, metadata = new ProductMetadata { localizedPriceString = (string)price } };
                }
            }
            Engine.Later(() => onDone(products));
        }

        /// <summary>Answers on a later frame: unpaid, unless a test asked for a paid one.</summary>
        public static void Purchase(Product product, Action<Product> onPaid, Action<Product> onUnpaid)
        {
            bool paid = sPayNext;
            sPayNext = false;
            Engine.Later(() =>
            {
                if (paid)
                {
                    product.transactionID = "test-" + Guid.NewGuid().ToString("N");
                    product.receipt = "test purchase, not from a store";
                    onPaid(product);
                }
                else
                {
                    onUnpaid(product);
                }
            });
        }
    }
}
