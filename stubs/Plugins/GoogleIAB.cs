// Stand-in for the Google Play billing plugin (GoogleIAB, GooglePurchase, GoogleSkuInfo): billing is supported, the
// inventory holds no purchases and no store listing, and every purchase fails unless a test sets testPurchaseSucceeds.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	// Product ids consumed after a purchase, in order.
	public static readonly List<string> consumedProducts = new List<string>();

	// For tests only (the game never sets it): while true a purchase succeeds instead of failing.
	public static bool testPurchaseSucceeds;

	public const string PurchaseFailureMessage = "Purchase failed: no payment method is set up on this device.";
	public const int PurchaseFailureResponse = 6;

	private static int orderCount;

	public static void init(string publicKey)
	{
		GoogleIABManager.raiseBillingSupported();
	}

	// Answers the query: no purchases and no listing for any of the skus.
	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void consumeProducts(string[] skus)
	{
		if (skus == null)
		{
			return;
		}
		consumedProducts.AddRange(skus);
	}

	// The purchase dialog for one product: fails with a message, or succeeds when a test allows it.
	internal static void purchaseProduct(string sku)
	{
		if (testPurchaseSucceeds)
		{
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = string.Format("GPA.0000-0000-0000-{0:D5}", ++orderCount);
			Console.WriteLine("[billing] purchase of " + sku + " completed (order " + purchase.orderId + ")");
			GoogleIABManager.raisePurchaseSucceeded(purchase);
		}
		else
		{
			Console.WriteLine("[billing] purchase of " + sku + " failed: " + PurchaseFailureMessage);
			GoogleIABManager.raisePurchaseFailed(PurchaseFailureMessage, PurchaseFailureResponse);
		}
	}

	internal static void consumeProduct(string sku)
	{
		consumedProducts.Add(sku);
	}

	internal static void Reset()
	{
		consumedProducts.Clear();
		testPurchaseSucceeds = false;
		orderCount = 0;
	}
}

public class GooglePurchase
{
	public string orderId;
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public string priceCurrencyCode;
	public long priceAmountMicros;
}
