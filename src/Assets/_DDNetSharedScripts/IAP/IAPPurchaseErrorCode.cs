namespace Assets._DDNetSharedScripts.IAP
{
	/// <summary>
	/// Why a purchase or restore did not go through; None when it did.
	/// </summary>
	public enum IAPPurchaseErrorCode
	{
		None,
		Cancelled,
		AlreadyOwned,
		ProductUnavailable,
		NetworkError,
		Unknown
	}
}
