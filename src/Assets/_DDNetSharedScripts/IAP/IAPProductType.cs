/*
 * The kinds of in-app product: consumable, non-consumable or subscription.
 */
namespace Assets._DDNetSharedScripts.IAP
{
	public enum IAPProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
