using System;

/// <summary>
/// In-app purchases: the store takes the payment, then the server credits the product.
/// </summary>
public static class IAPManager
{
	public enum Result { Error, Success }

	public static void PurchaseItem(string productId, Action<Result> cb)
	{
		string receipt = AppStore.Billing.Purchase(productId);
		if (receipt == null)
		{
			cb(Result.Error);
			return;
		}
		SessionManager.instance.Purchase(productId, receipt, delegate(FuzionServer.Response response)
		{
			cb(response.error == null ? Result.Success : Result.Error);
		});
	}
}
