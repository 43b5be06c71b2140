// Stand-in for the in-app billing plug-in (IAP, IAPProduct). There is no store here: every purchase
// answers unpaid (false). Only a test's own call to ApproveNextPurchase makes the next one succeed.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public string productId;
}

public static class IAP
{
	static bool approveNext;
	/// <summary>Product ids asked for, in order.</summary>
	public static readonly List<string> purchases = new List<string>();

	public static void init(string androidPublicKey) { }

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus) products.Add(new IAPProduct { productId = sku });
		completionHandler(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler)
	{
		purchases.Add(productId);
		bool paid = approveNext;
		approveNext = false;
		completionHandler(paid);
	}

	/// <summary>For tests only: the next purchase succeeds.</summary>
	public static void ApproveNextPurchase() { approveNext = true; }
}
