/*
 * Wraps the IAP plugin for a fixed catalogue of twelve products: five coin packs, five gem packs,
 * doublecoins and removeads. Init starts the plugin and requests product data. The result callback
 * marks each returned product available and replaces its default price string, and callers read
 * both from the public static fields. Both purchase methods share one purchaseState gate, so only
 * one purchase is in flight at a time. The product ID is remembered in a static field and handed
 * to the success event when the plugin's callback fires.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NotAvailable is both the starting state and the state after a failed request, so
/// RequestProductData can be retried. RequestWaiting and RequestSuccess both block further
/// requests.
/// </summary>
public enum IAPRequestState {
	NotAvailable,
	RequestWaiting,
	RequestSuccess
}

/// <summary>
/// PurchaseWaiting holds from the start of a purchase until its callback; while it is set, both
/// purchase methods return without doing anything.
/// </summary>
public enum IAPPurchaseState {
	PurchaseAvailable,
	PurchaseWaiting
}

/// <summary>
/// Success handlers receive the product ID recorded when the purchase started, not one reported
/// back by the store.
/// </summary>
public delegate void IAPPurchaseConsumableSuccessHandler(string productId);
public delegate void IAPPurchaseConsumableFailHandler();

public delegate void IAPPurchaseNonconsumableSuccessHandler(string productId);
public delegate void IAPPurchaseNonconsumableFailHandler();

public delegate void IAPPurchaseRestoreHandler(string productId);

public class TPIAPManager  {

	private const string IAP_ANDROID_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	public static IAPRequestState requestState = IAPRequestState.NotAvailable;
	public static IAPPurchaseState purchaseState = IAPPurchaseState.PurchaseAvailable;

	/// <summary>
	/// Each product pairs an availability flag, false until the store returns that product, with a
	/// price string that holds a default display value until the store's price replaces it.
	/// </summary>
	public static bool coin1xIsAvailable = false;
	public static string coin1xPrice = "1,99";

	public static bool coin2xIsAvailable = false;
	public static string coin2xPrice = "4,99";

	public static bool coin3xIsAvailable = false;
	public static string coin3xPrice = "19,99";

	public static bool coin4xIsAvailable = false;
	public static string coin4xPrice = "49,99";

	public static bool coin5xIsAvailable = false;
	public static string coin5xPrice = "99,99";


	public static bool gem1xIsAvailable = false;
	public static string gem1xPrice = "1,99";

	public static bool gem2xIsAvailable = false;
	public static string gem2xPrice = "4,99";

	public static bool gem3xIsAvailable = false;
	public static string gem3xPrice = "19,99";

	public static bool gem4xIsAvailable = false;
	public static string gem4xPrice = "49,99";

	public static bool gem5xIsAvailable = false;
	public static string gem5xPrice = "99,99";


	public static bool doublecoinsIsAvailable = false;
	public static string doublecoinsPrice = "2,99";

	public static bool removeadsIsAvailable = false;
	public static string removeadsPrice = "1,99";

	/// <summary>
	/// This list and androidSkus hold the same twelve IDs in the same order, and the switch in
	/// RequestProductDataResult matches these strings. Adding a product needs an entry in both
	/// arrays, a flag and price field, and a case.
	/// </summary>
	private static string[] iosProductIdentifiers = { "coin1x", "coin2x", "coin3x", "coin4x", "coin5x",
													"gem1x", "gem2x", "gem3x", "gem4x", "gem5x",
													"doublecoins", "removeads"
													};

	/// <summary>
	/// The declared size 12 must equal the initializer count, or the code does not compile.
	/// </summary>
	private static string[] androidSkus = new string[12] { "coin1x", "coin2x", "coin3x", "coin4x", "coin5x",
													"gem1x", "gem2x", "gem3x", "gem4x", "gem5x",
													"doublecoins", "removeads"
													};

	/// <summary>
	/// The purchase callbacks carry no product ID, so the success events learn which product was
	/// bought from this field and its nonconsumable twin.
	/// </summary>
	private static string lastConsumablePurchaseProductId = string.Empty;
	private static string lastNonconsumablePurchaseProductId = string.Empty;

	// events
	public static event IAPPurchaseConsumableSuccessHandler iapPurchaseConsumableSuccessEvent = null;
	public static event IAPPurchaseConsumableFailHandler iapPurchaseConsumableFailEvent = null;

	public static event IAPPurchaseNonconsumableSuccessHandler iapPurchaseNonconsumableSuccessEvent = null;
	public static event IAPPurchaseNonconsumableFailHandler iapPurchaseNonconsumableFailEvent = null;

	public static event IAPPurchaseRestoreHandler iapPurchaseRestoreEvent = null;


	// inits the iap manager
	// gets product data setup in itunes/play store
	public static void Init() {
		IAP.init(IAP_ANDROID_PUBLIC_KEY);
		
		// get the product data on initiliasation
		RequestProductData();		
	}
	
	/// <summary>
	/// Only subscribers are removed; purchaseState and requestState are kept. A purchase callback
	/// arriving afterwards just resets purchaseState and notifies no one.
	/// </summary>
	public static void ClearAllEvents() {		
		iapPurchaseConsumableSuccessEvent = null;
		iapPurchaseConsumableFailEvent = null;
		iapPurchaseNonconsumableSuccessEvent = null;
		iapPurchaseNonconsumableFailEvent = null;
		iapPurchaseRestoreEvent = null;
	}
	
	// gets product data from the store using the list of identifiers	
	public static void RequestProductData() {		
		// A call while a request is pending, or after one has succeeded, returns here, so a
		// repeated Init sends no second request.
		if(requestState != IAPRequestState.NotAvailable) return;
		
		requestState = IAPRequestState.RequestWaiting;
		IAP.requestProductData(iosProductIdentifiers, androidSkus, RequestProductDataResult);
	}
	
	// callback - store returns product data
	// userdata contains "List<IAPProduct>" or null if failed
	private static void RequestProductDataResult(List<IAPProduct> products) {
		
		// After a failed first request, every flag stays false and every price keeps its default
		// until a retry succeeds.
		if(products == null)
		{
			requestState = IAPRequestState.NotAvailable;
			return;
		} 
		else {
			requestState = IAPRequestState.RequestSuccess;
		}
		
		// loop through and setup the prices
		foreach(IAPProduct product in products) {
			// Each stored price is the store's price string alone, with no currency prefix.
			switch (product.productId) {
			// A catalogue ID missing from the result keeps its false flag and default price, and
			// an unknown ID falls through to default and is ignored.
			case("coin1x"):
				coin1xIsAvailable = true;
				coin1xPrice = product.price;
				break;
			case("coin2x"):
				coin2xIsAvailable = true;
				coin2xPrice = product.price;
				break;
			case("coin3x"):
				coin3xIsAvailable = true;
				coin3xPrice = product.price;
				break;
			case("coin4x"):
				coin4xIsAvailable = true;
				coin4xPrice = product.price;
				break;
			case("coin5x"):
				coin5xIsAvailable = true;
				coin5xPrice = product.price;
				break;

			case("gem1x"):
				gem1xIsAvailable = true;
				gem1xPrice = product.price;
				break;
			case("gem2x"):
				gem2xIsAvailable = true;
				gem2xPrice = product.price;
				break;
			case("gem3x"):
				gem3xIsAvailable = true;
				gem3xPrice = product.price;
				break;
			case("gem4x"):
				gem4xIsAvailable = true;
				gem4xPrice = product.price;
				break;
			case("gem5x"):
				gem5xIsAvailable = true;
				gem5xPrice = product.price;
				break;

			case("doublecoins"):
				doublecoinsIsAvailable = true;
				doublecoinsPrice = product.price;
				break;
			case("removeads"):
				removeadsIsAvailable = true;
				removeadsPrice = product.price;
				break;
			default:
				break;		
			}
		}
	}
	
	// simple way to buy a consumable item based on product identifier
	public static void PurchaseConsumableProduct(string productId) {
		// While any purchase is pending this returns silently, so a second tap neither buys
		// anything nor raises a fail event.
		if(purchaseState != IAPPurchaseState.PurchaseAvailable) return;

		lastConsumablePurchaseProductId = productId;
		
		purchaseState = IAPPurchaseState.PurchaseWaiting;
		IAP.purchaseConsumableProduct(productId, PurchaseConsumableProductResult);
	}
	
	// consumable purchase callback
	private static void PurchaseConsumableProductResult(bool success, string error) {
		// The gate is reset before handlers run, so a handler can start another purchase straight
		// away.
		purchaseState = IAPPurchaseState.PurchaseAvailable;
		if(success) {
			if(iapPurchaseConsumableSuccessEvent != null) {
				// For example, PurchaseConsumableProduct("gem3x") followed by a successful
				// callback raises this event with "gem3x". The error string is never passed on, so
				// fail handlers get no reason.
				iapPurchaseConsumableSuccessEvent(lastConsumablePurchaseProductId);
			}
		} else {
			if(iapPurchaseConsumableFailEvent != null) {
				iapPurchaseConsumableFailEvent();
			}
		}
	}
	
	// simple way to buy a nonconsumable item based on product identifier
	public static void PurchaseNonconsumableProduct(string productId) {
		if(purchaseState != IAPPurchaseState.PurchaseAvailable) return;

		// This uses a separate ID field from consumables but the same purchaseState, so a
		// nonconsumable purchase cannot start while a consumable one is pending.
		lastNonconsumablePurchaseProductId = productId;
		
		purchaseState = IAPPurchaseState.PurchaseWaiting;
		IAP.purchaseNonconsumableProduct(productId,  PurchaseNonconsumableProductResult);
	}
	
	// noncomsumable purchase callback
	private static void PurchaseNonconsumableProductResult(bool success, string error) {
		purchaseState = IAPPurchaseState.PurchaseAvailable;
		if(success) {
			if(iapPurchaseNonconsumableSuccessEvent != null) {
				iapPurchaseNonconsumableSuccessEvent(lastNonconsumablePurchaseProductId);
			}
		} else {
			if(iapPurchaseNonconsumableFailEvent != null) {
				iapPurchaseNonconsumableFailEvent();
			}
		}
	}
	
	// restores any nonconsumable purchases made
	// used for restoring purchases if user deletes and reinstalls game
	// returns the product identifier for each restored item
	public static void RestoreCompletedTransactions () {
		// This reads the plugin's androidPurchasedItems synchronously and raises the restore event
		// once per listed item; with no subscribers, the loop does nothing.
		foreach(GooglePurchase purchase in IAP.androidPurchasedItems) {
			if(iapPurchaseRestoreEvent != null) {
				iapPurchaseRestoreEvent(purchase.productId);
			}
		}
	}

	// Restore callback
	private static void RestoreCompletedTransactionsResult(string productId) {
		if(iapPurchaseRestoreEvent != null) {
			iapPurchaseRestoreEvent(productId);
		}
	}
}
