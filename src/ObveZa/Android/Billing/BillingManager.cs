/*
 * Turns the plug-in's global billing events into one-shot callbacks. Initialize and
 * PurchaseProduct store the caller's delegates in static fields, subscribe the handlers below, and
 * then start the request. The handler for whichever event fires copies its stored delegate, clears
 * that pair of fields, and only then invokes it, so each stored callback runs at most once. A
 * second call made before the first answers overwrites the first caller's delegates. Because the
 * fields are cleared before the invoke, a callback can start a new request without its own
 * delegates being wiped.
 */
using System;
using Prime31;

namespace ObveZa.Android.Billing
{
	/// <summary>
	/// Google Play の課金を Prime31 の GoogleIAB で行います。コールバックは一回の呼び出しごとに付け替えます。
	/// </summary>
	public static class BillingManager
	{
		private static Action initializeSuccess;
		private static Action initializeFailure;
		private static Action<GooglePurchase> purchaseSuccess;
		private static Action purchaseFailure;

		/// <summary>
		/// 課金を初期化します。使える場合は success、使えない場合は failure を呼びます。
		/// </summary>
		public static void Initialize(string publicKey, Action success, Action failure)
		{
			initializeSuccess = success;
			initializeFailure = failure;
			// Unsubscribing first keeps a single subscription across repeated calls, so one event
			// never runs a handler twice.
			GoogleIABManager.billingSupportedEvent -= BillingSupported;
			GoogleIABManager.billingSupportedEvent += BillingSupported;
			GoogleIABManager.billingNotSupportedEvent -= BillingNotSupported;
			GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
			GoogleIAB.init(publicKey);
		}

		/// <summary>
		/// 商品を購入します。支払われた購入は消費してから success に渡し、それ以外は failure を呼びます。
		/// </summary>
		public static void PurchaseProduct(string productId, Action<GooglePurchase> success, Action failure)
		{
			purchaseSuccess = success;
			purchaseFailure = failure;
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
			GoogleIAB.purchaseProduct(productId);
		}

		private static void BillingSupported()
		{
			Action action = initializeSuccess;
			initializeSuccess = null;
			initializeFailure = null;
			if (action != null) {
				action();
			}
		}

		private static void BillingNotSupported(string error)
		{
			Action action = initializeFailure;
			initializeSuccess = null;
			initializeFailure = null;
			if (action != null) {
				action();
			}
		}

		private static void PurchaseSucceeded(GooglePurchase purchase)
		{
			Action<GooglePurchase> action = purchaseSuccess;
			purchaseSuccess = null;
			purchaseFailure = null;
			// Consuming the product before the callback runs makes it purchasable again.
			GoogleIAB.consumeProduct(purchase.productId);
			if (action != null) {
				action(purchase);
			}
		}

		private static void PurchaseFailed(string error, int response)
		{
			Action action = purchaseFailure;
			purchaseSuccess = null;
			purchaseFailure = null;
			if (action != null) {
				action();
			}
		}
	}
}
