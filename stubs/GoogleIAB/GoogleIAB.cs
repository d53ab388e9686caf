// Stand-in for Prime31's Google Play In-App Billing plug-in (GoogleIAB): no store can be reached
// here, so it answers as a store that is never paid. Billing is supported, the inventory holds
// nothing, every purchase fails and nothing can be consumed. The answers come at once, on the
// caller's thread, through the events of GoogleIABManager. The private paid is never set here
// (nothing offers to set it): only a test may set it, from code of its own, to see a purchase paid.
using System.Collections.Generic;

public static class GoogleIAB
{
	static bool bound;
	static bool paid;

	/// <summary>Binds the billing service with the application's public key.</summary>
	public static void init(string publicKey)
	{
		bound = true;
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void unbindService()
	{
		bound = false;
	}

	/// <summary>Asks for the products owned and the details of the products named: none owned.</summary>
	public static void queryInventory(string[] skus)
	{
		if (!bound)
		{
			GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not bound");
			return;
		}
		List<GoogleSkuInfo> details = new List<GoogleSkuInfo>();
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), details);
	}

	/// <summary>Starts buying a product: the player never pays here, so it fails.</summary>
	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!bound)
		{
			GoogleIABManager.RaisePurchaseFailed("Billing service is not bound");
			return;
		}
		if (paid)
		{
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "order-" + sku;
			purchase.originalJson = string.Empty;
			purchase.developerPayload = developerPayload;
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
			return;
		}
		GoogleIABManager.RaisePurchaseFailed("The store is not available: nothing can be bought with real money here");
	}

	/// <summary>Consumes a bought product: none is ever owned.</summary>
	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
	}
}
