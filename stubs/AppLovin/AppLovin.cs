// Stand-in for the AppLovin ad network: a rewarded video is ready once loaded after the SDK starts;
// showing it completes at once and the listener object hears the reward and the video hiding.
using UnityEngine;

public static class AppLovin
{
	static bool initialized, loaded;
	static string listener;

	public static void InitializeSdk() { initialized = true; Debug.Log("AppLovin: SDK started"); }
	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }
	public static void LoadRewardedInterstitial() { loaded = initialized; Tell(loaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED"); }
	public static bool IsIncentInterstitialReady() { return loaded; }
	public static void ShowRewardedInterstitial()
	{
		if (!loaded) return;
		loaded = false;
		Debug.Log("AppLovin: video shown");
		Tell("REWARDAPPROVEDINFO");
		Tell("HIDDENREWARDED");
	}

	static void Tell(string ev)
	{
		GameObject target = listener == null ? null : GameObject.Find(listener);
		if (target != null) target.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
	}
}
