// Stand-in for the Unity Ads network: an ad is ready once initialized, and showing one completes
// at once with ShowResult.Finished, so the game's reward code runs.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get { return false; } }
		public static void Initialize(string appId) { Initialize(appId, false); }
		public static void Initialize(string appId, bool testMode) { isInitialized = true; }
		public static bool isReady() { return isInitialized; }
		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Unity Ads: video shown");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
