/*
 * Calls InAppManager's purchase, restore, request and consume entry points. It checks what reaches
 * the native call log and what the manager hands back to the callback. Answer appends each
 * callback's products and result to m_answers. xUnit makes a new instance per test, so the list
 * starts empty, and the constructor clears the call log so each test sees only its own native
 * calls.
 */
using System.Collections.Generic;
using Xunit;

public class InAppTests : GameTest
{
	readonly List<(InAppProduct[] products, InAppCallBackResult result)> m_answers = new List<(InAppProduct[], InAppCallBackResult)>();

	public InAppTests() => UnityEngine.AndroidJavaObject.CallLog.Clear();

	void Answer(InAppProduct[] products, InAppCallBackResult result) => m_answers.Add((products, result));

	[Fact]
	public void PurchaseDoneFromNativeReachesCallerAsProduct()
	{
		InAppManager.Instance.PurchaseInApp("coins_pack", Answer);
		// The native argument packs one product, its fields split by @: identifier, title, price
		// and currency symbol. The manager parses it into the InAppProduct checked below.
		Run("native InAppManager InAppPurchaseDoneCallback coins_pack@1000 Coins@0.99@$");

		var (products, result) = m_answers[m_answers.Count - 1];
		Assert.Equal(InAppCallBackResult.DidPurchase, result);
		Assert.Equal("coins_pack", products[0].identifier);
		Assert.Equal("1000 Coins", products[0].title);
		Assert.Equal(0.99f, products[0].priceFloat);
		Assert.Equal("$", products[0].currencySymbol);
	}

	[Fact]
	public void PurchaseOnDeviceWithoutBillingFails()
	{
		// Without billing the callback comes back at once, exactly once, with FailedToPurchase.
		InAppManager.Instance.PurchaseInApp("remove_ads", Answer);
		Assert.Equal(InAppCallBackResult.FailedToPurchase, Assert.Single(m_answers).result);
	}

	[Fact]
	public void RestoreWithNothingOwnedAnswersEmptyRestore()
	{
		// With nothing owned the restore answers exactly once, as DidRestore with an empty product
		// array.
		InAppManager.Instance.RestoreInApps(Answer);
		var (products, result) = Assert.Single(m_answers);
		Assert.Equal(InAppCallBackResult.DidRestore, result);
		Assert.Empty(products);
	}

	[Fact]
	public void RequestOnDeviceWithoutProductsAnswersNothing()
	{
		InAppManager.Instance.RequestProducts(new[] { "double_coins" }, Answer);
		Assert.Contains("[native] InAppRequestProducts([\"double_coins\"])", UnityEngine.AndroidJavaObject.CallLog);
		// the plugin's answer, which reads the products back from the bridge: none here
		Run("native InAppManager InAppRequestCallbackIsReady");
		Assert.Empty(m_answers);
	}

	[Fact]
	public void ConsumeReachesTheBridge()
	{
		// Consuming only forwards the identifier to the native bridge.
		InAppManager.Instance.Consumed("coin_pack_1");
		Assert.Contains("[native] InAppConsumed(\"coin_pack_1\")", UnityEngine.AndroidJavaObject.CallLog);
	}
}
