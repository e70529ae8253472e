// Stand-in for the store billing plug-in's StoreBillingManager: the events through which the
// plug-in reports billing support, the product list with the store's prices, and the outcome of a
// purchase. StoreBilling raises them.
using System;
using System.Collections.Generic;

public static class StoreBillingManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<StoreProduct>> queryProductsSucceededEvent;
	public static event Action<string> queryProductsFailedEvent;
	public static event Action<StorePurchase> purchaseSucceededEvent;
	/// <summary>The product id and the store's message (a cancelled or unpaid purchase).</summary>
	public static event Action<string, string> purchaseFailedEvent;

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void RaiseQueryProductsSucceeded(List<StoreProduct> products)
	{
		if (queryProductsSucceededEvent != null)
			queryProductsSucceededEvent(products);
	}

	internal static void RaiseQueryProductsFailed(string error)
	{
		if (queryProductsFailedEvent != null)
			queryProductsFailedEvent(error);
	}

	internal static void RaisePurchaseSucceeded(StorePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void RaisePurchaseFailed(string productId, string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(productId, error);
	}
}
