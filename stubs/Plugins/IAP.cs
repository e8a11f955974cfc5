// Stand-in for the billing plugin's one-call purchase helper (IAP): buys a consumable through GoogleIAB, consumes it
// when bought, and tells the caller the outcome (success, or failure with the billing message).
using System;
using System.Collections.Generic;

public static class IAP
{
	// Product ids the game asked to buy, in order.
	public static readonly List<string> calls = new List<string>();

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		calls.Add(productId);
		Action<GooglePurchase> succeeded = null;
		Action<string, int> failed = null;
		succeeded = delegate(GooglePurchase purchase)
		{
			if (purchase.productId != productId)
			{
				return;
			}
			GoogleIABManager.purchaseSucceededEvent -= succeeded;
			GoogleIABManager.purchaseFailedEvent -= failed;
			GoogleIAB.consumeProduct(productId);
			if (completionHandler != null)
			{
				completionHandler(true, null);
			}
		};
		failed = delegate(string message, int response)
		{
			GoogleIABManager.purchaseSucceededEvent -= succeeded;
			GoogleIABManager.purchaseFailedEvent -= failed;
			if (completionHandler != null)
			{
				completionHandler(false, message);
			}
		};
		GoogleIABManager.purchaseSucceededEvent += succeeded;
		GoogleIABManager.purchaseFailedEvent += failed;
		GoogleIAB.purchaseProduct(productId);
	}

	internal static void Reset()
	{
		calls.Clear();
	}
}
