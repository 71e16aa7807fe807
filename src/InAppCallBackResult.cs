/// <summary>
/// The outcome that InAppManager reports to its caller with the products concerned.
/// </summary>
public enum InAppCallBackResult
{
	DidReceiveProducts,
	DidRestore,
	FailedToRestore,
	DidPurchase,
	DidCancel,
	FailedToPurchase
}
