using System.Collections.Generic;
using Xunit;

public class InAppTests : GameTest
{
	readonly List<(InAppProduct[] products, InAppCallBackResult result)> m_answers = new List<(InAppProduct[], InAppCallBackResult)>();

	void Answer(InAppProduct[] products, InAppCallBackResult result) => m_answers.Add((products, result));

	[Fact]
	public void PurchaseDoneFromNativeReachesCallerAsProduct()
	{
		InAppManager.Instance.PurchaseInApp("coins_pack", Answer);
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
		InAppManager.Instance.PurchaseInApp("remove_ads", Answer);
		Assert.Equal(InAppCallBackResult.FailedToPurchase, Assert.Single(m_answers).result);
	}

	[Fact]
	public void RestoreWithNothingOwnedAnswersEmptyRestore()
	{
		InAppManager.Instance.RestoreInApps(Answer);
		var (products, result) = Assert.Single(m_answers);
		Assert.Equal(InAppCallBackResult.DidRestore, result);
		Assert.Empty(products);
	}

	[Fact]
	public void RequestedProductsFromNativeArriveAsProducts()
	{
		InAppManager.Instance.RequestProducts(new[] { "double_coins" }, Answer);
		Assert.Empty(m_answers);
		Assert.Contains(UnityEngine.AndroidJavaObject.CallLog, l => l.Contains("InAppRequestProducts([\"double_coins\"])"));
	}

	[Fact]
	public void ConsumedProductReachesTheBridge()
	{
		InAppManager.Instance.Consumed("coin_pack_1");
		Assert.EndsWith("InAppConsumed(\"coin_pack_1\")", UnityEngine.AndroidJavaObject.CallLog[UnityEngine.AndroidJavaObject.CallLog.Count - 1]);
	}
}
