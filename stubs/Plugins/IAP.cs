// Stand-in for Prime31's IAP wrapper (StoreKit / Google billing): answers unpaid. No store exists, so a
// product query lists no products and a purchase fails, unless a test has put products in testProducts:
// a query then lists the requested ones and a purchase of a listed id succeeds. Answers come through the
// GoogleIABManager events and the callbacks, as the plug-in gives them.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public string productId;
	public string price;

	public override string ToString()
	{
		return "<IAPProduct> productId: " + productId + ", price: " + price;
	}
}

public static class IAP
{
	// Test hook: products that a test makes available. Empty outside tests.
	public static readonly List<IAPProduct> testProducts = new List<IAPProduct>();

	static string publicKey;

	// Connects to billing: the stand-in's billing is supported (it just has nothing to sell).
	public static void init(string androidPublicKey)
	{
		publicKey = androidPublicKey;
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		List<GoogleSkuInfo> skus = new List<GoogleSkuInfo>();
		foreach (IAPProduct p in testProducts)
		{
			if (Array.IndexOf(androidSkus, p.productId) >= 0)
			{
				products.Add(p);
				GoogleSkuInfo sku = new GoogleSkuInfo();
				sku.productId = p.productId;
				sku.price = p.price;
				skus.Add(sku);
			}
		}
		Later(() =>
		{
			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), skus);
			if (completionHandler != null)
			{
				completionHandler(products);
			}
		});
	}

	// The store answers on a later frame, not inside the call.
	class Answer : UnityEngine.MonoBehaviour
	{
		public Action answer;

		void Update()
		{
			UnityEngine.Object.Destroy(gameObject);
			answer();
		}
	}

	static void Later(Action answer)
	{
		UnityEngine.GameObject go = new UnityEngine.GameObject("IAPAnswer");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<Answer>().answer = answer;
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool> completionHandler)
	{
		bool available = testProducts.Exists(p => p.productId == productId);
		if (available)
		{
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = productId;
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}
		else
		{
			GoogleIABManager.RaisePurchaseFailed("purchase not available: " + productId);
		}
		if (completionHandler != null)
		{
			completionHandler(available);
		}
	}
}
