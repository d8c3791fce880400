// Stand-in for the app store's billing service: it lists the products on sale and answers "not purchased"; a product has a receipt only when a test's own call gave it one.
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

        /// <summary>
        /// The products of the catalog at that address (the store's list, kept by the game's server),
        /// each with a receipt only when one was given. Rejected when the catalog cannot be had.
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
                foreach (var product in products.FreeProducts) product.HasReceipt = receipts.Contains(product.Sku);
                foreach (var product in products.AllProducts) product.HasReceipt = receipts.Contains(product.Sku);
                def.Resolve(products);
            }).Send();
            return def.Promise();
        }

        /// <summary>Gives the product a receipt, as a purchase would (only tests call this).</summary>
        public static void GiveReceipt(string sku)
        {
            receipts.Add(sku);
        }

        /// <summary>Takes every receipt away (only tests call this).</summary>
        public static void ClearReceipts()
        {
            receipts.Clear();
        }
    }
}
