/*
 * Stage-mode version of the rewarded-video button. A completed video adds one touch to the
 * StageModeManager, plays its +1 animation and closes its reward window, instead of filling the
 * heart meter. Start binds the shared Chartboost callbacks to this instance, and OnClick calls
 * Show to pick a network. The reward and close callbacks defer the same way as in UnityAdsButton,
 * through GetChartboostReward.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class UnityAdsButtonStage : MonoBehaviour
{

	private const int LoadPointMax = 3;
	private const int LoadPointFrame = 20;

	[SerializeField]
	private MessageWindow loadWindow;

	int loadCount;
	float loadWindowTime;
	public static bool VideoPlaying = false;

	[SerializeField]
	private StageModeManager stagemodemanager;
	private bool chartReward = false;

	// Use this for initialization
	void Start()
	{
		AppLovin.SetUnityAdListener("MovePlusWindow");

		// Bound only once, in Start, so if another component rebinds these static actions later,
		// the callbacks go to that component instead.
		ChartboostCustom.RewardAction = null;
		ChartboostCustom.RewardAction = new System.Action(ChartboostReward);
		ChartboostCustom.CloseAction = null;
		ChartboostCustom.CloseAction = new System.Action(ChartboostClose);
	}

	// Update is called once per frame
	void Update()
	{


	}

	void OnClick()
	{
		Show();
	}

	void Show()
	{
		// Unlike UnityAdsButton, a miss falls through. With r at 10 and AppLovin not ready, r
		// becomes -20, which is below 40, so Chartboost is tried next. Rolls from 30 to 69 go to
		// Chartboost, and anything left plays Unity Ads.
		var r = Random.Range(0, 100);
		if (r < UnityAdsButton.AdLovinParcent)
		{
			if (AppLovin.IsIncentInterstitialReady())
			{
				AppLovin.ShowRewardedInterstitial();
				return;
			}
		}

		r -= UnityAdsButton.AdLovinParcent;

		if (r < UnityAdsButton.ChartBoostParcent)
		{
			if (ChartboostCustom.HasRewardedVideo)
			{
				VideoPlay(true);

				ChartboostCustom.ShowRewardedVideo();
				return;
			}
		}

		UnityAdsPlay();
		if (loadWindow != null)
		{
			loadWindow.gameObject.SetActive(true);
			loadWindowTime = UnityAdsManager.TimeLimit + 0.5f;
		}
	}

	void UnityAdsPlay()
	{
		UnityAdsManager.Show((r) =>
		{
			Debug.Log("Show : " + r);
			if (loadWindow != null)
			{
				loadWindow.gameObject.SetActive(false);
			}

			if (r == UnityEngine.Advertisements.ShowResult.Finished)
			{
				GetMediationReward();
			}
		});

		if (loadWindow != null)
		{
			loadWindow.gameObject.SetActive(true);
			loadWindowTime = UnityAdsManager.TimeLimit + 0.5f;
		}
	}

	void onAppLovinEventReceived(string ev)
	{
		if (ev.Contains("REWARDAPPROVEDINFO"))
		{
			//Reward
			GetMediationReward();
		}
		else if (ev.Contains("LOADEDREWARDED"))
		{
		}
		else if (ev.Contains("LOADREWARDEDFAILED"))
		{
		}
		else if (ev.Contains("HIDDENREWARDED"))
		{
			AppLovin.LoadRewardedInterstitial();
		}
	}

	void ChartboostReward()
	{
		chartReward = true;

		if (VideoPlaying == false)
		{
			GetChartboostReward();
		}
	}

	void ChartboostClose()
	{
		VideoPlay(false);

		if (chartReward)
		{
			GetChartboostReward();
		}
	}

	/// <summary>
	/// Clears the pending flag before granting so a later close event does not grant the reward
	/// again.
	/// </summary>
	void GetChartboostReward()
	{
		chartReward = false;
		GetMediationReward();
	}

	void VideoPlay(bool play)
	{
		VideoPlaying = play;
	}

	public void GetMediationReward()
	{
		// Requires stagemodemanager to be assigned. This reward changes only the stage's touch
		// count, not any saved counter.
		stagemodemanager.restTouch += 1;
		stagemodemanager.PlayPlusOneAnimation();
		stagemodemanager.rewardWindow.Close();
		// Reports the daily count plus one without storing it, and uses action category 121 where
		// the heart button uses 120.
		var jo = JsonManager.Create("https://lb2.miveno.com/bubble4web/rest/history/insertUserAction",
										new string[]
											{
												"device_id", Global.deviceId,
												"action_state01", 1.ToString(),
												"action_state02", SaveData.instance.data.unityAdsHeartNum.ToString(),
												"action_state03", SaveData.instance.data.chancePoint.ToString(),
												"user_state01", UnityAdsButton.UnityAdsDailyDispNum.ToString(),
												"user_state02", (SaveData.instance.data.unityAdsDaily + 1).ToString(),
												"user_state03", SaveData.instance.data.diamondPoint.ToString(),
												"action_category", "121",
												"app_ver", "2",
										}
									);
		jo.Start();
		if (loadWindow != null)
		{
			loadWindow.gameObject.SetActive(false);
		}
	}
}
