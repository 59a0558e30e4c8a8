// Stand-in for Prime31's Google Play billing plug-in and the store behind it. Billing is supported,
// and every purchase answers unpaid (purchaseFailedEvent): store gives no purchase. Only a test may
// put in a store that gives one, to show the grant handlers.
using System;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string orderId;
		public string productId;
	}

	public static class GoogleIAB
	{
		/// <summary>The store: the paid purchase of a product, or null when it is not paid.</summary>
		public static Func<string, GooglePurchase> store = sku => null;

		public static void init(string publicKey) { GoogleIABManager.RaiseBillingSupported(); }

		public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }
		public static void purchaseProduct(string sku, string developerPayload)
		{
			GooglePurchase paid = store(sku);
			if (paid != null)
			{
				GoogleIABManager.RaisePurchaseSucceeded(paid);
				return;
			}
			Debug.Log("Google Play store: purchase of " + sku + " not paid");
			GoogleIABManager.RaisePurchaseFailed("User canceled: no payment was made for " + sku, 1);
		}

		public static void consumeProduct(string sku) { }
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	}
}
