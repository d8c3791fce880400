// Stand-in for the game's server: the downloadable content under /content/ (the add-on list of each game and the add-ons' preview images).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Assets._DDNetSharedScripts.IAP;
using Newtonsoft.Json;

namespace GameServer
{
    /// <summary>
    /// GET /content/{prefix}-iap/products.json is the add-on list of that game; GET
    /// /content/{prefix}-iap/{sku}.preview.png is the preview of one of its add-ons. Anything else is
    /// not found.
    /// </summary>
    public static class ServerContent
    {
        /// <summary>Blank placeholder art (64x64, transparent) for every preview.</summary>
        private static readonly byte[] BlankPreview = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAAJ0lEQVR42u3BAQ0AAADCoPdPbQ43oAAAAAAAAAAAAAAAAAAAAIB3A0BAAAGveg7oAAAAAElFTkSuQmCC");

        /// <summary>The add-ons of each game prefix, free and paid.</summary>
        private static readonly Dictionary<string, IAPProductListResult> Products = new Dictionary<string, IAPProductListResult>
        {
            {
                "bvb", new IAPProductListResult
                {
                    FreeProducts = { Product("bvb.bonusmaps", "Bonus Maps (Board Game)", 0m, true) },
                    AllProducts = { Product("bvb.mappack", "Map Pack (Board Game)", 1.99m, false), Product("bvb.tileset", "Tile Set (Board Game)", 2.99m, false) }
                }
            }
        };

        private static IAPProduct Product(string sku, string name, decimal price, bool free)
        {
            return new IAPProduct
            {
                ProductType = IAPProductType.NonConsumable, Sku = sku, CurrencyCode = "USD", LocalizedName = name,
                LocalizedDescription = name, LocalizedPrice = price, LocalizedPriceString = free ? "Free" : "$" + price.ToString(System.Globalization.CultureInfo.InvariantCulture), Free = free
            };
        }

        /// <summary>The bytes at that path (content/{folder}/{file}), null when there are none.</summary>
        public static byte[] Get(string[] path)
        {
            if (path.Length != 3 || !path[1].EndsWith("-iap")) return null;
            IAPProductListResult products;
            if (!Products.TryGetValue(path[1].Substring(0, path[1].Length - "-iap".Length), out products)) return null;
            if (path[2] == "products.json") return System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(products));
            var all = products.FreeProducts.Concat(products.AllProducts);
            return all.Any(p => path[2] == p.Sku + ".preview.png") ? BlankPreview : null;
        }

        public static void Answer(HttpListenerContext context, string[] path)
        {
            var bytes = Get(path);
            if (bytes == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            context.Response.ContentType = path[2].EndsWith(".png") ? "image/png" : "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
