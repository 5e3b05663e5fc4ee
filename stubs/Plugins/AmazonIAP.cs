// Stand-in for Prime31's Amazon In-App Purchasing plugin: answers unpaid, like the IAP stand-in (the items
// it knows are IAP.testProducts, empty outside tests); answers come through the AmazonIAPManager events.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string sku;
	public string price;

	public override string ToString()
	{
		return "<AmazonItem> sku: " + sku + ", price: " + price;
	}
}

public class AmazonReceipt
{
	public string sku;

	public override string ToString()
	{
		return "<AmazonReceipt> sku: " + sku;
	}
}

public static class AmazonIAPManager
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailableSkus, availableItems);
	}

	internal static void RaisePurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(reason);
	}

	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(receipt);
	}
}

/// <summary>
/// Both calls raise their AmazonIAPManager event before returning, using IAP.testProducts. In the
/// plugin, the answer comes from the Amazon store on a later callback.
/// </summary>
public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] items)
	{
		List<string> unavailable = new List<string>();
		List<AmazonItem> available = new List<AmazonItem>();
		foreach (string sku in items)
		{
			IAPProduct p = IAP.testProducts.Find(t => t.productId == sku);
			if (p != null)
			{
				AmazonItem item = new AmazonItem();
				item.sku = sku;
				item.price = p.price;
				available.Add(item);
			}
			else
			{
				unavailable.Add(sku);
			}
		}
		AmazonIAPManager.RaiseItemDataRequestFinished(unavailable, available);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		if (IAP.testProducts.Exists(t => t.productId == sku))
		{
			AmazonReceipt receipt = new AmazonReceipt();
			receipt.sku = sku;
			AmazonIAPManager.RaisePurchaseSuccessful(receipt);
		}
		else
		{
			AmazonIAPManager.RaisePurchaseFailed("purchase not available: " + sku);
		}
	}
}
