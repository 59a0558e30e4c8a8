using Prime31;

namespace Cross.Android
{
	/// <summary>
	/// A purchase button: on click it buys billingProductId from the Google Play store; a paid
	/// purchase is recorded on the server, then Success or Failure, and always Finally, is called.
	/// </summary>
	public abstract class BillingController : UnityEngine.MonoBehaviour
	{
		private const string PurchaseUrl = ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserPurchase;

		private static int userId;

		public BillingProductId billingProductId;

		/// <summary>
		/// The user the purchases are recorded for.
		/// </summary>
		public static void Initialize(int userId)
		{
			BillingController.userId = userId;
		}

		public abstract void Success(JsonOperation jo);
		public abstract void Failure(JsonOperation jo);
		public abstract void Finally(JsonOperation jo);

		private void OnClick()
		{
			OnClickExecute();
		}

		protected virtual void OnClickExecute()
		{
			GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
			GoogleIAB.purchaseProduct(billingProductId.ToString());
		}

		private void Unsubscribe()
		{
			GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
		}

		private void PurchaseSucceeded(GooglePurchase purchase)
		{
			Unsubscribe();
			GoogleIAB.consumeProduct(purchase.productId);
			JsonOperation jo = new JsonOperation(PurchaseUrl,
				ObveZa.MonoBehaviour.WWW.Json.Post.DeviceID, Global.deviceId,
				ObveZa.MonoBehaviour.WWW.Json.Post.Id, userId.ToString(),
				ObveZa.MonoBehaviour.WWW.Json.Post.PruductId, purchase.productId,
				ObveZa.MonoBehaviour.WWW.Json.Post.OrderNumber, purchase.orderId,
				ObveZa.MonoBehaviour.WWW.Json.Post.CompleteStatus, "1");
			StartCoroutine(jo.Connect(Recorded));
		}

		private void Recorded(JsonOperation jo)
		{
			if (jo.IsSuccess)
			{
				Success(jo);
			}
			else
			{
				Failure(jo);
			}
			Finally(jo);
		}

		private void PurchaseFailed(string error, int response)
		{
			Unsubscribe();
			JsonOperation jo = new JsonOperation(PurchaseUrl);
			Failure(jo);
			Finally(jo);
		}
	}
}
