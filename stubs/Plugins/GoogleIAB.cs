// Stand-in for the Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Billing answers unpaid: the inventory holds no products and a purchase fails.
// Only a test's own call to ReportPurchase / ReportInventory reports a purchase or products.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string orderId;

	public override string ToString() => "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;

	public override string ToString() => "<GoogleSkuInfo> productId: " + productId + ", title: " + title + ", price: " + price;
}

public static class GoogleIABManager
{
#pragma warning disable CS0067 // raised by a device's billing service, which answers nothing here
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore CS0067

	internal static void RaiseBillingSupported() => billingSupportedEvent?.Invoke();
	internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
	internal static void RaisePurchaseSucceeded(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
	internal static void RaisePurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
	internal static void RaiseConsumeSucceeded(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
	internal static void RaiseConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);

	internal static void ClearListeners()
	{
		billingSupportedEvent = null; billingNotSupportedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
		purchaseCompleteAwaitingVerificationEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
	}
}

public static class GoogleIAB
{
	/// <summary>Purchases reported by a test and not consumed yet.</summary>
	static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB: init");
		GoogleIABManager.RaiseBillingSupported();
	}

	/// <summary>No products are on sale here: the inventory lists only owned purchases and no skus.</summary>
	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB: queryInventory " + string.Join(",", skus ?? new string[0]));
		GoogleIABManager.RaiseInventory(s_owned.ToList(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku) => purchaseProduct(sku, string.Empty);

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Debug.Log("GoogleIAB: purchaseProduct " + sku);
		GoogleIABManager.RaisePurchaseFailed("Unable to buy item " + sku + ": billing is unavailable");
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB: consumeProduct " + sku);
		GooglePurchase owned = s_owned.FirstOrDefault(p => p.productId == sku);
		if (owned == null)
		{
			GoogleIABManager.RaiseConsumeFailed("Item " + sku + " is not owned");
			return;
		}
		s_owned.Remove(owned);
		GoogleIABManager.RaiseConsumeSucceeded(owned);
	}

	/// <summary>Test hook: reports a completed purchase (the product becomes owned until consumed).</summary>
	public static void ReportPurchase(GooglePurchase purchase)
	{
		s_owned.Add(purchase);
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	/// <summary>Test hook: reports an inventory with the given purchases and products.</summary>
	public static void ReportInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		GoogleIABManager.RaiseInventory(purchases ?? new List<GooglePurchase>(), skus ?? new List<GoogleSkuInfo>());
	}

	/// <summary>Test hook: forgets the owned purchases and the listeners (a reset engine's objects never unsubscribe).</summary>
	public static void Reset()
	{
		s_owned.Clear();
		GoogleIABManager.ClearListeners();
	}
}
