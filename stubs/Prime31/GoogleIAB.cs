// Stand-in for Prime31's Google Play billing plug-in and the store behind it. Billing is supported,
// and every purchase answers unpaid: purchaseFailedEvent. Nothing here can answer paid.
using System;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string packageName;
		public string orderId;
		public string productId;
		public string developerPayload;
		public string purchaseToken;
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey) { GoogleIABManager.RaiseBillingSupported(); }

		public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }
		public static void purchaseProduct(string sku, string developerPayload)
		{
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
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	}
}
