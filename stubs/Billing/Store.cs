// Stand-in for the app store's billing service: it lists the products on sale, and answers "not purchased" to a purchase and "nothing to restore" to a restore; a product is bought only when a test's own call gave this account a receipt, and shows as bought once purchased or restored.
using System;
using System.Collections.Generic;
using Assets._DDNetSharedScripts.IAP;
using BestHTTP;
using Newtonsoft.Json;
using Promises;

namespace Billing
{
    public static class Store
    {
        private static readonly HashSet<string> receipts = new HashSet<string>();
        private static readonly HashSet<string> onThisDevice = new HashSet<string>();

        /// <summary>
        /// The products of the catalog at that address (the store's list, kept by the game's server),
        /// each with a receipt only when it was purchased or restored on this device. Rejected when the catalog cannot be had.
        /// </summary>
        public static Promise<IAPProductListResult> GetProducts(Uri catalog)
        {
            var def = new Deferred<IAPProductListResult>();
            new HTTPRequest(catalog, (req, resp) =>
            {
                if (req.State != HTTPRequestStates.Finished || !resp.IsSuccess)
                {
                    def.Reject(new IAPProductListResult { Error = "Products not available (" + req.State + ")" });
                    return;
                }
                var products = JsonConvert.DeserializeObject<IAPProductListResult>(System.Text.Encoding.UTF8.GetString(resp.Data));
                foreach (var product in products.FreeProducts) product.HasReceipt = onThisDevice.Contains(product.Sku);
                foreach (var product in products.AllProducts) product.HasReceipt = onThisDevice.Contains(product.Sku);
                def.Resolve(products);
            }).Send();
            return def.Promise();
        }

        /// <summary>
        /// Buys the product: resolved with it, now with a receipt, when this account holds one; else rejected,
        /// as no payment is made.
        /// </summary>
        public static Promise<IAPPurchaseResult> Purchase(IAPProduct product)
        {
            var def = new Deferred<IAPPurchaseResult>();
            if (receipts.Contains(product.Sku))
            {
                onThisDevice.Add(product.Sku);
                product.HasReceipt = true;
                def.Resolve(new IAPPurchaseResult { Product = product });
            }
            else def.Reject(new IAPPurchaseResult { Product = product, ErrorCode = IAPPurchaseErrorCode.Cancelled, Error = "Not purchased: " + product.Sku });
            return def.Promise();
        }

        /// <summary>Brings this account's receipts to this device; rejected when there are none.</summary>
        public static Promise<IAPRestorePurchaseResult> RestorePurchases()
        {
            var def = new Deferred<IAPRestorePurchaseResult>();
            onThisDevice.UnionWith(receipts);
            if (receipts.Count > 0) def.Resolve(new IAPRestorePurchaseResult());
            else def.Reject(new IAPRestorePurchaseResult { ErrorCode = IAPPurchaseErrorCode.Unknown, Error = "Nothing to restore" });
            return def.Promise();
        }

        /// <summary>Gives this account a receipt for the product, as a purchase on another device would (only tests call this).</summary>
        public static void GiveReceipt(string sku)
        {
            receipts.Add(sku);
        }

        /// <summary>Takes every receipt away (only tests call this).</summary>
        public static void ClearReceipts()
        {
            receipts.Clear();
            onThisDevice.Clear();
        }
    }
}
