/*
 * On scene start, initializes the AppLovin SDK, then preloads a rewarded interstitial.
 */
using UnityEngine;

public class AppLovinManager : MonoBehaviour
{
	void Start ()
	{
		AppLovin.InitializeSdk();   
		AppLovin.LoadRewardedInterstitial();
	}
}
