using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Kept across scenes: the language settings, the bgm, the play time and quitting.
/// </summary>
public class MainManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys of the text language and the button language.
	/// </summary>
	public const string settingLanguageKey = "setting_language";
	public const string settingButtonLanguageKey = "setting_button_language";

	public const int languageJapanese = 0;
	public const int languageEnglish = 1;

	/// <summary>
	/// Button sprites whose names start with this have a Japanese version named with jpSuffix.
	/// </summary>
	const string translatedSpritePrefix = "logo_";
	const string jpSuffix = "_jp";

	public static MainManager instance;

	public static AudioSource bgm;

	/// <summary>
	/// The window of the information dialogs, kept with this object.
	/// </summary>
	public MessageWindow informationWindow;

	int informationDialogNumber;

	JsonOperation userStatusOperation;
	JsonOperation adStatusOperation;

	/// <summary>
	/// True when the ranking screen was opened from stage select, so its back button leads there.
	/// </summary>
	public bool stageSelectToRankingFlag;

	public bool loadAdvertisementSuccessFlag;

	/// <summary>
	/// The address the more-games button opens.
	/// </summary>
	public string moreUrl;

	/// <summary>
	/// The advertisement and feature flags that the server sends.
	/// </summary>
	public AdList adList;

	[System.Serializable]
	public class AdList
	{
		public Ad[] adStatusList;

		[System.Serializable]
		public class Ad
		{
			/// <summary>
			/// Ids of the flags the game asks for by name.
			/// </summary>
			public enum Flag
			{
				wednesday = 12,
			}

			public int id;
			public int percentage;
			public int state01;
		}
	}

	/// <summary>
	/// Total play time in seconds, kept in the save data.
	/// </summary>
	public double playTimeTotal
	{
		get { return SaveData.instance.data.playTime; }
	}

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Set before SaveData loads, which replaces it with the saved id.
		Global.deviceId = Cross.Android.UserData.DeviceId;
		bgm = GetComponent<AudioSource>();
	}

	void Start()
	{
		if (string.IsNullOrEmpty(SaveData.instance.data.deviceId))
		{
			SaveData.instance.data.deviceId = Global.deviceId;
		}
		if (!SaveData.instance.data.muteFlag)
		{
			bgm.Play();
		}
		InitUserStatus();
		InitLogin();

		// Lives also come back while the game is closed: the time since the last save counts.
		double away = 0;
		if (SaveData.instance.data.logoutTime > 0)
		{
			away = (System.DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / (double)System.TimeSpan.TicksPerSecond;
		}
		UpdateChance((float)System.Math.Max(0, away));
	}

	void Update()
	{
		SaveData.instance.data.playTime += Time.deltaTime;
		UpdateChance(Time.deltaTime);
	}

	/// <summary>
	/// Counts addChanceTimer down by seconds; each time it runs out a life is added and it starts
	/// again from SaveData.addChanceTime. With full lives it stays at addChanceTime.
	/// </summary>
	void UpdateChance(float seconds)
	{
		SaveData save = SaveData.instance;
		while (save.data.chancePoint < save.data.chanceMax)
		{
			if (save.data.addChanceTimer <= 0f || save.data.addChanceTimer > save.addChanceTime)
			{
				save.data.addChanceTimer = save.addChanceTime;
			}
			if (seconds < save.data.addChanceTimer)
			{
				save.data.addChanceTimer -= seconds;
				return;
			}
			seconds -= save.data.addChanceTimer;
			save.data.addChanceTimer = 0f;
			save.data.chancePoint++;
		}
		save.data.addChanceTimer = save.addChanceTime;
	}

	/// <summary>
	/// Sends the user's name, country and progress to the server, which answers with the user id.
	/// </summary>
	public void InitUserStatus()
	{
		userStatusOperation = JsonManager.Create(URL.UpdateUserStatus, InitUserStatusSuccess,
			Post.DeviceID, Global.deviceId,
			Post.CountryCode, Global.country,
			Post.UserName, SaveData.instance.data.userName,
			Post.UserValue01, WorldManager.getStageStarsNumAll().ToString(),
			Post.UserValue02, SaveData.instance.data.stageStars.Count.ToString(),
			Post.TotalPlaytime, ((int)playTimeTotal).ToString());
		if (userStatusOperation != null)
		{
			userStatusOperation.Start();
		}
	}

	/// <summary>
	/// Counts this start as a login, tells the server, and asks it for the ad flags.
	/// </summary>
	void InitLogin()
	{
		SaveData.instance.data.loginTotal++;
		JsonOperation login = JsonManager.Create(URL.InsertUserLogin,
			Post.DeviceID, Global.deviceId,
			Post.LoginDateTime, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		if (login != null)
		{
			login.Start();
		}
		adStatusOperation = JsonManager.Create(URL.LoadAdStatus, LoadAdStatusSuccess, Post.DeviceID, Global.deviceId);
		if (adStatusOperation != null)
		{
			adStatusOperation.Start();
		}
	}

	void LoadAdStatusSuccess()
	{
		AdList list = adStatusOperation.GetJson<AdList>();
		if (list != null)
		{
			adList = list;
			loadAdvertisementSuccessFlag = true;
		}
	}

	void InitUserStatusSuccess()
	{
		SampleJson.UpdateUserStatus status = userStatusOperation.GetJson<SampleJson.UpdateUserStatus>();
		if (status != null && status.status)
		{
			SaveData.instance.data.user_id = status.user_id;
		}
	}

	/// <summary>
	/// The flag with this id, or null when the server sent none.
	/// </summary>
	public AdList.Ad GetAdFlag(int id)
	{
		if (adList == null || adList.adStatusList == null)
		{
			return null;
		}
		foreach (AdList.Ad ad in adList.adStatusList)
		{
			if (ad.id == id)
			{
				return ad;
			}
		}
		return null;
	}

	/// <summary>
	/// Whether the text language (or the button language, with buttonFlag) is Japanese. Until the
	/// player chooses, it follows the device language.
	/// </summary>
	public bool GetLanguageIsJapanese(bool buttonFlag = false)
	{
		string key = buttonFlag ? settingButtonLanguageKey : settingLanguageKey;
		int defaultLanguage = Application.systemLanguage == SystemLanguage.Japanese ? languageJapanese : languageEnglish;
		return PlayerPrefs.GetInt(key, defaultLanguage) == languageJapanese;
	}

	/// <summary>
	/// Shows the Japanese button sprites of every sprite in the scene, when the button language is
	/// Japanese; otherwise the English ones.
	/// </summary>
	public void AllSpriteTranslationJapanese()
	{
		TranslateButtonSprites();
	}

	/// <summary>
	/// Shows the English button sprites, unless the button language is Japanese.
	/// </summary>
	public void AllSpriteTranslationEnglish()
	{
		TranslateButtonSprites();
	}

	/// <summary>
	/// Gives each button sprite the name of the button language: with jpSuffix for Japanese,
	/// without it for English.
	/// </summary>
	void TranslateButtonSprites()
	{
		bool japanese = GetLanguageIsJapanese(true);
		foreach (UISprite sprite in AllSprites())
		{
			if (!sprite.spriteName.StartsWith(translatedSpritePrefix))
			{
				continue;
			}
			bool translated = sprite.spriteName.EndsWith(jpSuffix);
			if (japanese && !translated)
			{
				sprite.spriteName += jpSuffix;
			}
			else if (!japanese && translated)
			{
				sprite.spriteName = sprite.spriteName.Substring(0, sprite.spriteName.Length - jpSuffix.Length);
			}
		}
	}

	static System.Collections.Generic.List<UISprite> AllSprites()
	{
		System.Collections.Generic.List<UISprite> list = new System.Collections.Generic.List<UISprite>();
		foreach (Transform root in FindObjectsOfType(typeof(Transform)))
		{
			if (root.parent == null)
			{
				list.AddRange(root.GetComponentsInChildren<UISprite>(true));
			}
		}
		return list;
	}

	/// <summary>
	/// Opens the information dialog of this number when it applies; NoChanceMessage applies while
	/// no life is left. Closing it counts as a No; after SaveData.NoSumMax of them it stays closed.
	/// </summary>
	public void OpenInformationDialog(int dialogNumber)
	{
		if (SaveData.instance.GetDialogNoIdList(dialogNumber))
		{
			return;
		}
		if (dialogNumber == (int)DialogNumber.NoChanceMessage && SaveData.instance.data.chancePoint <= 0)
		{
			informationDialogNumber = dialogNumber;
			int minutes = (int)(SaveData.instance.addChanceTime / 60);
			informationWindow.text = GetLanguageIsJapanese(false)
				? "ライフがありません。ライフは" + minutes + "分ごとに1つ回復します。"
				: "No lives left. A life comes back every " + minutes + " minutes.";
			informationWindow.openFlag = true;
		}
	}

	void CloseInformationDialog()
	{
		SaveData.instance.SaveDialogNoIdList(informationDialogNumber);
		informationWindow.openFlag = false;
	}

	/// <summary>
	/// Shows the ad panel with this many ads; none hides it.
	/// </summary>
	public void SetAsterAndGameFeat(GameObject panel, int adCount)
	{
		panel.SetActive(adCount > 0);
	}

	/// <summary>
	/// Ends the game; SaveData saves on the way out.
	/// </summary>
	public void ApplicationQuit()
	{
		Application.Quit();
	}
}
