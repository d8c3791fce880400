/*
 * Plain data types for in-app purchase results, the product catalogue and store receipts.
 * IAPProductListResult splits products into owned and not owned by receipt, and its free list is
 * always counted as owned. Products compare equal by Sku alone.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets._DDNetSharedScripts.IAP
{
	public class IAPPurchaseResult
	{
		public IAPPurchaseErrorCode ErrorCode { get; set; }
		string _error { get; set; }
		public IAPProduct Product { get; set; }

		public string Error {
			// With no custom text only the code name is returned; otherwise the text, a space and
			// the code name, e.g. "failed" followed by the code.
			get { return string.IsNullOrEmpty(_error) ? ErrorCode.ToString() : _error + " " + ErrorCode.ToString(); }
			set { _error = value; }
		}
	}

	public class IAPRestorePurchaseResult
	{
		string _error;

		public string Error {
			get {
				// Unlike IAPPurchaseResult, the space is always added, so an empty message yields
				// a leading space before the code name.
				var error = string.IsNullOrEmpty(_error) ? string.Empty : _error;
				return error + " " + ErrorCode.ToString();
			}
			set { _error = value; }
		}

		public IAPPurchaseErrorCode ErrorCode { get; set; }
	}

	public class IAPProductListResult
	{
		public string Error { get; set; }

		public List<IAPProduct> AllProducts { get; set; }
		public List<IAPProduct> FreeProducts { get; set; }

		public IAPProductListResult()
		{
			AllProducts = new List<IAPProduct>();
			FreeProducts = new List<IAPProduct>();
		}

		public List<IAPProduct> OwnedProducts()
		{
			// Free products are appended without checking AllProducts, so a product present in
			// both lists appears twice.
			var a = new List<IAPProduct>(AllProducts.Where(product => product.HasReceipt));
			return a.Concat(FreeProducts).ToList();
		}

		public List<IAPProduct> NotOwnedProducts()
		{
			return AllProducts.Where(product => !product.HasReceipt).ToList();
		}
	}

	public class IAPProduct : System.IEquatable<IAPProduct>
	{
		public IAPProductType ProductType { get; set; }
		public string Sku { get; set; }
		public string CurrencyCode { get; set; }
		public string LocalizedName { get; set; }
		public string LocalizedDescription { get; set; }
		public decimal LocalizedPrice { get; set; }
		public string LocalizedPriceString { get; set; }
		public bool HasReceipt { get; set; }
		public bool Free { get; set; }

		/// <summary>
		/// Only Sku is compared; Equals(object) and GetHashCode are not overridden, so hash-based
		/// collections and untyped comparisons still use reference identity.
		/// </summary>
		public bool Equals(IAPProduct other)
		{
			if (other == null)
				return false;

			return other.Sku == Sku;
		}

	}

	public class IAPReceipt
	{
		public string Store { get; set; }
		public string TransactionID { get; set; }
		public string Payload { get; set; }
	}

	public class IAPGoogleReceipt
	{
		public string json { get; set; }
		public string signature { get; set; }
	}

	public class IAPAmazonReceipt
	{
		public string receiptId { get; set; }
		public string userId { get; set; }
		public bool isSandbox { get; set; }
	}

}
