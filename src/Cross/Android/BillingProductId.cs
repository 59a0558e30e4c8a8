namespace Cross.Android
{
	/// <summary>
	/// The store's product ids.
	/// </summary>
	public enum BillingProductId
	{
		diamond1,
		diamond2,
		diamond3,
		diamond4,
		diamond5,
		diamond6,
		continueticket,
		lifepoint,
	}
}
