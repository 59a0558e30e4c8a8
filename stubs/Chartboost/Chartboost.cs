// Stand-in for the Chartboost ad network: a rewarded video is cached on request; showing it
// completes at once (reward, then dismiss and close).
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		/// <summary>
		/// One flag serves every location here, unlike the Chartboost SDK, which caches per
		/// location; the reward is always 1.
		/// </summary>
		static bool cached;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
			cached = true;
			if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
		}
		public static bool hasRewardedVideo(CBLocation location) { return cached; }
		public static void showRewardedVideo(CBLocation location)
		{
			if (!cached) return;
			cached = false;
			UnityEngine.Debug.Log("Chartboost: video shown");
			if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
			if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
			if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
		}
	}
}
