// Stand-in for the store plug-in: lists every requested SKU with a price; every purchase answers
// unpaid on the next frame unless a test calls SetPurchasesSucceed(true). Purchases and answers are
// printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAP
{
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();
	static bool purchasesSucceed;

	public static void init(string androidPublicKey) { }

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		// Only the Android SKUs are listed and the iOS identifiers are ignored; prices are fixed
		// by position (first €1.99, second €2.99), not read from a store.
		for (int i = 0; i < androidSkus.Length; i++)
			products.Add(new IAPProduct { productId = androidSkus[i], price = "€" + (i + 1) + ".99" });
		completionHandler(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Answer(productId, false, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Answer(productId, true, completionHandler);
	}

	static void Answer(string productId, bool owned, Action<bool, string> completionHandler)
	{
		Engine.Output("IAP: purchase of " + productId + " asked");
		PluginCallbacks.Later(() =>
		{
			Engine.Output("IAP: " + productId + (purchasesSucceed ? " paid" : " unpaid"));
			if (purchasesSucceed && owned) AddOwnedForRestore(productId);
			completionHandler(purchasesSucceed, purchasesSucceed ? null : "unpaid");
		});
	}

	// Test controls.
	public static void SetPurchasesSucceed(bool succeed) { purchasesSucceed = succeed; }

	public static void AddOwnedForRestore(string productId)
	{
		androidPurchasedItems.Add(new GooglePurchase { productId = productId });
	}
}
