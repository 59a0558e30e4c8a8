/*
 * Drives a rewarded-video button that picks an ad network at random and turns each completed video
 * into progress on a heart meter, which grants one extra chance when full. OnClick rebinds the
 * shared Chartboost callbacks to this instance and calls Show, which routes to AppLovin,
 * Chartboost or Unity Ads. Every completion path ends in GetMediationReward, which raises the
 * saved counters and posts a user-action record to a remote endpoint. Update animates the loading
 * window's dots and timeout and eases the heart sprite's fill toward the saved count. Once the
 * displayed fill reaches 1, GetItem resets the count and grants the chance.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class UnityAdsButton : MonoBehaviour
{
	/// <summary>
	/// Percent thresholds checked against a roll from 0 to 99, and UnityAdsButtonStage reads them
	/// too.
	/// </summary>
	public const int AdLovinParcent = 30;
	public const int ChartBoostParcent = 40;

	[SerializeField]
	private BuyDiamondWindow.Category category = BuyDiamondWindow.Category.LifeUp;
	[SerializeField]
	private int itemNum = 1;

	/// <summary>
	/// At this step per frame, the heart fill crosses the full range from 0 to 1 in 120 frames.
	/// </summary>
	private const float HeartSpeed = (1f / 120f);
	private const int LoadPointMax = 3;
	/// <summary>
	/// With these values the loading text cycles through 1, 2 and 3 dots, and each stage is held
	/// for 20 frames.
	/// </summary>
	private const int LoadPointFrame = 20;

	public const int UnityAdsHeartMaxNum = 1;
	public const int UnityAdsDailyDispNum = 5;

	[SerializeField]
	private GameObject buttonObject;
	[SerializeField]
	private MessageWindow loadWindow;
	[SerializeField]
	private MessageWindow getItemWindow;
	[SerializeField]
	private UISprite getItemSprite;

	[SerializeField]
	private MessageWindow infoWindow;
	[SerializeField]
	private UISprite heartSprite;
	[SerializeField]
	private UILabel infoLabel;
	[SerializeField]
	private UILabel restNumLabel;

	float heartPercent = 0f;
	float heartDispPercent = 0f;
	/// <summary>
	/// Static, so the Update of any instance overwrites it. It is true only while the meter is
	/// moving and the saved count is at or above the maximum.
	/// </summary>
	public static bool AnimationFlag = false;

	[SerializeField]
	private GameObject animationFilter;

	int loadCount;
	float loadWindowTime;
	/// <summary>
	/// Static flag set while a Chartboost video is on screen. It decides whether a reward is
	/// granted at once or deferred to the close callback.
	/// </summary>
	public static bool VideoPlaying = false;

	/// <summary>
	/// Remembers a Chartboost reward that arrived while the video was still playing.
	/// </summary>
	private bool chartReward = false;

	// Use this for initialization
	void Start()
	{
		AnimationFlag = false;
		AppLovin.SetUnityAdListener("Unity Ads Button");
	}

	// Update is called once per frame
	void Update()
	{
		if (buttonObject != null)
		{
			buttonObject.SetActive(UnityAdsManager.UnityAdsActive);
		}

		if (loadWindow != null && loadWindow.gameObject.activeSelf)
		{
			loadWindow.text = "Loading";
			// The dot count is loadCount / 20 + 1, so a loadCount of 45 gives 3 dots, and the
			// counter wraps to 0 at 60.
			for (int i = 0, im = loadCount / LoadPointFrame + 1; i < im; i++) loadWindow.text += ".";
			loadCount++;
			if (loadCount >= LoadPointMax * LoadPointFrame) loadCount = 0;

			// Counts down the timeout set in UnityAdsPlay and hides the window when it runs out,
			// even if no ad callback arrived.
			loadWindowTime -= Time.deltaTime;
			if (loadWindowTime <= 0f)
			{
				loadWindowTime = 0f;
				loadWindow.gameObject.SetActive(false);
			}
		}

		if (heartSprite != null && heartSprite.gameObject.activeInHierarchy)
		{
			// With a maximum of 1, this is 0 or 1 for counts of 0 and 1, and a count above the
			// maximum gives a value over 1.
			heartPercent = (float)SaveData.instance.data.unityAdsHeartNum / (float)UnityAdsHeartMaxNum;

			bool flag = false;

			if (heartDispPercent < heartPercent)
			{
				flag = true;
				heartDispPercent += HeartSpeed;

				if (heartDispPercent >= heartPercent)
					heartDispPercent = heartPercent;
			}
			else if (heartDispPercent > heartPercent)
			{
				flag = true;
				heartDispPercent -= HeartSpeed;

				if (heartDispPercent <= heartPercent)
					heartDispPercent = heartPercent;
			}

			// A fully displayed meter is used up: the display resets to empty and GetItem zeroes
			// the saved count, so the reward is granted once per fill.
			if (heartDispPercent >= 1f)
			{
				flag = false;
				heartDispPercent = 0f;
				heartPercent = 0f;

				GetItem();
			}

			heartSprite.fillAmount = heartDispPercent;

			if (infoLabel != null)
			{
				infoLabel.text = MainManager.instance.GetLanguageIsJapanese(false) == false ? "Watch videos to recover hearts!" : "動画を見てライフをゲットしちゃおう！";
			}
			if (restNumLabel != null)
			{
				// Videos still needed; a value of zero or less shows the complete text instead.
				int restnum = UnityAdsHeartMaxNum - SaveData.instance.data.unityAdsHeartNum;
				if (restnum > 0)
				{
					restNumLabel.text = MainManager.instance.GetLanguageIsJapanese(false) == false ? restnum + "more videos." : "あと" + restnum + "回でライフ1つゲット！";
				}
				else
				{
					restNumLabel.text = MainManager.instance.GetLanguageIsJapanese(false) == false ? "Complete!" : "満タン！";
				}
			}

			AnimationFlag = flag && !(SaveData.instance.data.unityAdsHeartNum < UnityAdsHeartMaxNum);
			if (animationFilter != null)
			{
				animationFilter.SetActive(AnimationFlag);
			}
		}
	}

	void OnClick()
	{
		// ChartboostCustom holds one static pair of callbacks, so each click rebinds it to this
		// button and replaces any handler another component set.
		ChartboostCustom.RewardAction = null;
		ChartboostCustom.RewardAction = new System.Action(ChartboostReward);
		ChartboostCustom.CloseAction = null;
		ChartboostCustom.CloseAction = new System.Action(ChartboostClose);

		Show();
	}

	void Show()
	{
		// A roll below 30 tries AppLovin, 30 to 39 tries Chartboost, and every other roll plays
		// Unity Ads. Unity Ads is also the fallback when the chosen network has nothing ready.
		var r = Random.Range(0, 100);
		if (r < AdLovinParcent)
		{
			if (AppLovin.IsIncentInterstitialReady())
			{
				AppLovin.ShowRewardedInterstitial();
				return;
			}
			else
			{
				UnityAdsPlay();
				return;
			}
		}

		if (r < ChartBoostParcent)
		{
			if (ChartboostCustom.HasRewardedVideo)
			{
				// The video is marked as playing before it is shown, so a reward callback during
				// playback is deferred until close.
				VideoPlay(true);

				ChartboostCustom.ShowRewardedVideo();
				return;
			}
			else
			{
				UnityAdsPlay();
				return;
			}
		}

		r -= ChartBoostParcent;
		UnityAdsPlay();
	}

	void GetItem()
	{
		SaveData.instance.data.unityAdsHeartNum = 0;
		SaveData.instance.data.chancePoint++;

		if (getItemWindow != null && getItemSprite != null)
		{
			getItemSprite.spriteName = "life";
			getItemWindow.openFlag = true;
		}

		AnimationFlag = false;
		// Closes the info window in every case, so infoWindow must be assigned.
		infoWindow.openFlag = false;
	}

	void UnityAdsPlay()
	{
		// The callback hides the loading window on any result, but only a Finished result earns
		// the reward; skipped or failed videos give nothing.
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
			// The timeout is slightly longer than the manager's limit, so the window hides by
			// itself if the callback never comes.
			loadWindowTime = UnityAdsManager.TimeLimit + 0.5f;
		}
	}

	/// <summary>
	/// Events are matched by substring. An approved reward is granted, and a hidden rewarded ad
	/// starts loading the next one so it is ready for a later roll.
	/// </summary>
	public void onAppLovinEventReceived(string ev)
	{
		if (ev.Contains("REWARDAPPROVEDINFO"))
		{
			//Reward
			GetMediationReward();
		}
		else if (ev.Contains("HIDDENREWARDED"))
		{
			AppLovin.LoadRewardedInterstitial();
		}
	}

	void ChartboostReward()
	{
		// If the video has already closed, the reward is granted now; otherwise ChartboostClose
		// grants it, so either order gives the reward once.
		chartReward = true;
	
		if(VideoPlaying == false)
		{
			chartReward = false;
			GetMediationReward();
		}
	}

	void ChartboostClose()
	{
		// Clears the playing flag first so a reward arriving after close is granted directly.
		VideoPlay(false);

		if (chartReward)
		{
			chartReward = false;
			GetMediationReward();
		}
	}

	void VideoPlay(bool play)
	{
		VideoPlaying = play;
	}

	public void GetMediationReward()
	{
		// The meter count and the daily count each rise by one per completed video, and the posted
		// record carries the updated values.
		SaveData.instance.data.unityAdsHeartNum += 1;
		SaveData.instance.data.unityAdsDaily += 1;

		var jo = JsonManager.Create("https://lb2.miveno.com/bubble4web/rest/history/insertUserAction",
										new string[]
											{
												"device_id", Global.deviceId,
												"action_state01", 1.ToString(),
												"action_state02", SaveData.instance.data.unityAdsHeartNum.ToString(),
												"action_state03", SaveData.instance.data.chancePoint.ToString(),
												"user_state01", UnityAdsDailyDispNum.ToString(),
												"user_state02", SaveData.instance.data.unityAdsDaily.ToString(),
												"user_state03", SaveData.instance.data.diamondPoint.ToString(),
												"action_category", "120",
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
