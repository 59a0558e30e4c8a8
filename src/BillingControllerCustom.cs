/// <summary>
/// Credits saved player data according to the Android in-app product that was bought, then saves
/// it. A purchase starts in OnClickExecute, which initializes the base billing controller with the
/// saved user id before running the base flow. Success, Failure and Finally override the base
/// controller's result hooks, and only Success changes any state.
/// </summary>
public class BillingControllerCustom : Cross.Android.BillingController
{
	public override void Success(Cross.JsonOperation jo)
	{
		// Diamond packs credit 1, 6, 12, 30, 60 or 90 diamonds, and a continue ticket adds one.
		// The life product adds a whole chanceMax of chances on top of the current count instead
		// of capping at it. An unmatched id grants nothing.
		switch (billingProductId)
		{
			case Cross.Android.BillingProductId.diamond1:
				SaveData.instance.data.diamondPoint++;
				break;
			case Cross.Android.BillingProductId.diamond2:
				SaveData.instance.data.diamondPoint += 6;
				break;
			case Cross.Android.BillingProductId.diamond3:
				SaveData.instance.data.diamondPoint += 12;
				break;
			case Cross.Android.BillingProductId.diamond4:
				SaveData.instance.data.diamondPoint += 30;
				break;
			case Cross.Android.BillingProductId.diamond5:
				SaveData.instance.data.diamondPoint += 60;
				break;
			case Cross.Android.BillingProductId.diamond6:
				SaveData.instance.data.diamondPoint += 90;
				break;
			case Cross.Android.BillingProductId.continueticket:
				SaveData.instance.data.continuePoint += 1;
				break;
			case Cross.Android.BillingProductId.lifepoint:
				SaveData.instance.data.chancePoint += SaveData.instance.data.chanceMax;
				break;
			default:
				break;
		}
		// Runs for every case, including the default, so the data is saved even when nothing was
		// credited.
		SaveData.instance.Save();
	}

	/// <summary>
	/// Public wrapper so the protected OnClickExecute can be triggered from code.
	/// </summary>
	public void OnClickExecuteOnCode()
	{
		this.OnClickExecute();
	}

	public override void Failure(Cross.JsonOperation jo)
	{
	}

	public override void Finally(Cross.JsonOperation jo)
	{
	}

	protected override void OnClickExecute()
	{
		Cross.Android.BillingController.Initialize(SaveData.instance.data.user_id);
		base.OnClickExecute();
	}
}
