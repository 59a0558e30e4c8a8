namespace JALNEDOR
{
	/// <summary>
	/// Android's runtime permissions; the device knows each as "android.permission." and the name.
	/// </summary>
	public enum Permission
	{
		CAMERA,
		RECORD_AUDIO,
		ACCESS_FINE_LOCATION,
		READ_PHONE_STATE,
		READ_EXTERNAL_STORAGE,
		WRITE_EXTERNAL_STORAGE,
	}
}
