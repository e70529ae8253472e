// Stand-in for the store's in-app billing plug-in (the Android store's billing service, reached
// through the plug-in's static calls and its StoreBillingManager events). There is no store here:
// init always reports billing as supported, queryProducts answers with queryProductsFailedEvent (no
// product list, so the game keeps its own prices) and every purchaseProduct answers unpaid with
// purchaseFailedEvent. Only a test can make the store list products (testProductPrices) or make a
// purchase pay (testPurchasesPay). Nothing is charged and nothing is recorded. Events are raised
// synchronously.
using System.Collections.Generic;

public static class StoreBilling
{
	/// <summary>
	/// Host side: only tests set this. When true, purchaseProduct pays: it raises
	/// purchaseSucceededEvent with the product id, a new order id and the developer payload.
	/// </summary>
	public static bool testPurchasesPay;

	/// <summary>
	/// Host side: only tests fill this (product id -> formatted price). When it holds any product,
	/// queryProducts answers with queryProductsSucceededEvent listing those of the asked ids that it
	/// holds.
	/// </summary>
	public static Dictionary<string, string> testProductPrices = new Dictionary<string, string>();

	/// <summary>The message that a purchase the store did not charge ends with.</summary>
	public const string UnpaidMessage = "unpaid: the purchase was not charged";

	static bool isInitialized;
	static int orderCount;

	public static void init(string publicKey)
	{
		isInitialized = true;
		StoreBillingManager.RaiseBillingSupported();
	}

	public static void queryProducts(string[] productIds)
	{
		if (!isInitialized)
		{
			StoreBillingManager.RaiseQueryProductsFailed("billing is not initialized");
			return;
		}

		if (testProductPrices.Count == 0)
		{
			StoreBillingManager.RaiseQueryProductsFailed("the store has no products to list");
			return;
		}

		List<StoreProduct> aProducts = new List<StoreProduct>();
		foreach (string aProductId in productIds)
		{
			string aPrice;
			if (testProductPrices.TryGetValue(aProductId, out aPrice))
				aProducts.Add(new StoreProduct(aProductId, aPrice));
		}
		StoreBillingManager.RaiseQueryProductsSucceeded(aProducts);
	}

	public static void purchaseProduct(string productId, string developerPayload)
	{
		if (!isInitialized)
		{
			StoreBillingManager.RaisePurchaseFailed(productId, "billing is not initialized");
			return;
		}

		if (!testPurchasesPay)
		{
			StoreBillingManager.RaisePurchaseFailed(productId, UnpaidMessage);
			return;
		}

		orderCount++;
		StoreBillingManager.RaisePurchaseSucceeded(new StorePurchase(productId, "TEST-ORDER-" + orderCount, developerPayload));
	}
}
