/*
 * Bridges Chartboost rewarded-video events to static callbacks that other code assigns:
 * RewardAction runs when a video completes, and CloseAction runs when one is dismissed or closed.
 * Start asks the SDK to cache a video for the default location, and Update polls availability into
 * HasRewardedVideo. ShowRewardedVideo then plays it. The SDK handlers stay attached only while the
 * component is enabled, so events arriving while it is disabled reach no callback.
 */
using UnityEngine;
using System;

public class ChartboostCustom : MonoBehaviour
{
	/// <summary>
	/// Written only by Update, so it stays false until the first poll and can lag the SDK by up to
	/// 31 frames.
	/// </summary>
	public static bool HasRewardedVideo = false;

	private int frameCount = 0;

	/// <summary>
	/// Static, so each enabled instance of this component invokes the same delegate for one SDK
	/// event.
	/// </summary>
	public static Action RewardAction;
	public static Action CloseAction;

	void OnEnable()
	{
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
	}

	void OnDisable()
	{
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
	}


	void didCacheRewardedVideo( ChartboostSDK.CBLocation location )
	{
		Debug.Log( "didCacheRewardedVideo: " + location );
	}


	void didCompleteRewardedVideo( ChartboostSDK.CBLocation location, int reward )
	{
		Debug.Log( string.Format( "didCompleteRewardedVideo: reward {0} at location {1}", reward, location ));
		
		if( RewardAction != null )
		{
			RewardAction();
		}
	}


	void didDismissRewardedVideo( ChartboostSDK.CBLocation location )
	{
		Debug.Log( "didDismissRewardedVideo: " + location );

		if( CloseAction != null )
		{
			CloseAction();
		}
	}


	void didCloseRewardedVideo( ChartboostSDK.CBLocation location )
	{
		Debug.Log( "didCloseRewardedVideo: " + location );
		
		// Also invoked from didDismissRewardedVideo, so a subscriber may run once for each of the
		// two events the SDK raises.
		if( CloseAction != null )
		{
			CloseAction();
		}
	}


	void Start ()
	{
		ChartboostSDK.Chartboost.cacheRewardedVideo( ChartboostSDK.CBLocation.Default );
	}

	void Update ()
	{
		frameCount ++;

		// The check passes on the 31st frame and resets the counter, so the SDK is queried once
		// every 31 frames rather than every frame.
		if (frameCount > 30)
		{
			HasRewardedVideo = ChartboostSDK.Chartboost.hasRewardedVideo( ChartboostSDK.CBLocation.Default );
			frameCount = 0;
		}
	}

	/// <summary>
	/// 動画再生
	/// </summary>
	public static void ShowRewardedVideo()
	{
		// Plays regardless of HasRewardedVideo; nothing in this method checks that a video is
		// cached first.
		ChartboostSDK.Chartboost.showRewardedVideo( ChartboostSDK.CBLocation.Default );
	}
}
